/*
 * Moves the player onto a ladder, along it, and off it with a jump, from inside an animator state
 * machine. A public check method first finds a ladder, stores it in mLadder and
 * PlayerConst.rCurrentClimbableObject, and sets mClimbLadderType to a Prepare value. Entering the
 * state machine then writes EntryType, resets the ladder level, and turns off physics and ground
 * IK. Each frame, OnStateMove runs DoAction. DoAction turns the Prepare value into a target pose,
 * moves the player onto it and switches to Climbing. From there DoClimbing reads input and hands
 * off to a jump through JumpState.JumpMessage.
 */
using UnityEngine;
using AnimatorUtils;
using UnityEngine.Events;

/// <summary>
/// Instance fields persist across climbs. OnStateMachineExit resets the phase and the backward
/// flags, but it keeps mLadder and mCurJumpDownClimbLadder.
/// </summary>
public class ClimbLadderState : NamedAnimatorSMB
{
    /// <summary>
    /// Radius of the capsule that CheckGroundToLadder tests, running from 0.25 to 1.25 units above
    /// the player's position along the player's up axis.
    /// </summary>
    public float Radius = 0.5f;
    /// <summary>
    /// The capsule test returns only colliders on these layers, so a ladder on any other layer is
    /// never found from the ground.
    /// </summary>
    public LayerMask ClimbLayer;

     /// <summary>
     /// Phase of the climb. ClimbEnd means idle: DoAction does nothing, and CheckGroundToLadder
     /// only acts in this phase. The check methods set a Prepare value, DoAction moves it to a
     /// Matching value and then to Climbing, and TransferJumpState, SetClimbExit or
     /// OnStateMachineExit return it to ClimbEnd.
     /// </summary>
     public ClimbLadderType mClimbLadderType = ClimbLadderType.ClimbEnd;

    /// <summary>
    /// Ladder being climbed. Only the check methods set it, and later code reads it without a null
    /// test, so one of them must have succeeded before the state machine is entered.
    /// </summary>
    private ClimbableLadder mLadder;
    /// <summary>
    /// Ladder the player last jumped off without catching anything. checkJumpFromGroundToLadder
    /// refuses this ladder until the jump's OnPostJumpEnd callback clears it.
    /// </summary>
    private ClimbableLadder mCurJumpDownClimbLadder;

    /// <summary>
    /// Whether a backward jump is armed. It is sent to the animator as backwardKey, the LookBack
    /// jump requires it, and it blocks the left and right jumps.
    /// </summary>
    private bool mJumpBackwardKey;
    /// <summary>
    /// True when the backward flag was armed with the left bumper rather than by stick direction,
    /// so the flag stays on until the bumper is pressed again.
    /// </summary>
    private bool mHandControl;

    /// <summary>
    /// Time.time of the last DoAction run, used to skip repeated OnStateMove calls within one
    /// frame.
    /// </summary>
    private float mLastTime;

    /// <summary>
    /// Tags compared against animator states. The look tags decide which jump DoClimbing may start,
    /// and EntryLadder marks the entry animation whose progress ends the matching phases.
    /// </summary>
    readonly string TAG_LOOKLEFT = "LookLeft";
    readonly string TAG_LOOKRIGHT = "LookRight";
    readonly string TAG_LOOKBACK = "LookBack";
    readonly string TAG_ENTERLADDER = "EntryLadder";

    /// <summary>
    /// Parameter hashes are computed once per instance, so the per-frame animator calls avoid
    /// string lookups.
    /// </summary>
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_HSPEED = Animator.StringToHash("hSpeed");
    readonly int HASH_VSPEED = Animator.StringToHash("vSpeed");
    readonly int HASH_BACKAWARDKEY = Animator.StringToHash("backwardKey");
    readonly int HASH_JUMP = Animator.StringToHash("Jump");
    readonly int HASH_ISENDCLIMBUP = Animator.StringToHash("isEndClimbUp");
    readonly int HASH_ISENDCLIMBDOWN = Animator.StringToHash("isEndClimbDown");
    readonly int HASH_CANBEONTOP = Animator.StringToHash("CanBeOnTop");
    readonly int HASH_ENTRYTYPE = Animator.StringToHash("EntryType");


    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only the base layer drives the climb. Without this guard, callbacks from other layers
        // would advance the phase again.
        if (layerIndex != 0) return;
        // Unity can call OnStateMove for two states of one transition in the same frame. An equal
        // Time.time means DoAction already ran this frame, so the phase is not stepped twice and a
        // one-frame button press is not read twice.
        if (Time.time == mLastTime) return;
        mLastTime = Time.time;
        Const.playerGlobalVariableAgent.PlayerTransforming2();
        DoAction(animator, stateInfo);
    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Enter ClimbLadderState");

        // Marks the player as climbing before the entry parameters are written.
        animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerStateFlag.ClimbLadder);

        // Relies on a check method having set a Prepare value. For any other phase, EntryType
        // keeps whatever it held before.
        SelectEntryType(animator);

        // Entries from the ground start at a known end of the ladder. The two jump entries instead
        // compute their level from the player's position in DoAction.
        if (mClimbLadderType == ClimbLadderType.PrepareForClimbingUp)
        {
            mLadder.resetCurLevelAtBottom();
        }
        else if (mClimbLadderType == ClimbLadderType.PrepareForClimbingDown)
        {
            mLadder.resetCurLevelAtTop();
        }

        // Physics and ground IK stay off for the whole climb. LadderToNormalExit and
        // LadderToNormalDownExit turn them back on.
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);


        // Clears end flags left from the previous climb so the new climb does not end at once, and
        // passes on whether this ladder allows standing on top.
        animator.SetBool(HASH_ISENDCLIMBUP, false);
        animator.SetBool(HASH_ISENDCLIMBDOWN, false);
        animator.SetBool(HASH_CANBEONTOP, mLadder.CanBeOnTop);
        animator.SetFloat(HASH_HSPEED, 0);
        animator.SetFloat(HASH_VSPEED, 0);
        mJumpBackwardKey = false;
        mHandControl = false;
        Const.playerGlobalVariableAgent.GroundFBBIKUpdate(0.0f);
        
    }
    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Exit ClimbLadderState");
        // Returning to ClimbEnd lets CheckGroundToLadder start a new climb.
        // mCurJumpDownClimbLadder stays set, so the guard against re-grabbing the ladder still
        // holds until the jump ends.
        mClimbLadderType = ClimbLadderType.ClimbEnd;
        mJumpBackwardKey = false;
        mHandControl = false;

        animator.SetBool(HASH_CANBEONTOP, false);
        animator.SetBool(HASH_BACKAWARDKEY, false);
    }

    /// <summary>
    /// Maps the four Prepare values to EntryType 0 to 3: climb up is 0, climb down is 1, from a
    /// jump is 2, and from a registered catch is 3.
    /// </summary>
    void SelectEntryType(Animator animator)
    {
        switch (mClimbLadderType)
        {
            case ClimbLadderType.PrepareForClimbingUp:
                animator.SetInteger(HASH_ENTRYTYPE, 0);
                break;
            case ClimbLadderType.PrepareForClimbingDown:
                animator.SetInteger(HASH_ENTRYTYPE, 1);
                break;
            case ClimbLadderType.PrePareForClimbingFromJump:
                animator.SetInteger(HASH_ENTRYTYPE, 2);
                break;
            case ClimbLadderType.PrePareForClimbing:
                animator.SetInteger(HASH_ENTRYTYPE, 3);
                break;
        }
    }

    /// <summary>
    /// Assigned as JumpState.JumpMessage.OnPostJumpEnd after a free jump, so the ladder can be
    /// grabbed again only once that jump is over.
    /// </summary>
    void ClearCurJumpDownClimbaleLadder()
    {
        mCurJumpDownClimbLadder = null;
    }
    /// <summary>
    /// Advances the climb one step per frame. Each Prepare case stores a target pose facing the
    /// ladder's forward and moves to its Matching case in the same call, so the target is computed
    /// only once. The Matching cases then move the player and switch to Climbing.
    /// </summary>
    void DoAction(Animator animator, AnimatorStateInfo stateInfo)
    {
        switch (mClimbLadderType)
        {
            case ClimbLadderType.PrepareForClimbingUp:
                // From the ground, the target is the ladder's fixed bottom or top point.
                PlayerConst.rTargetRotation = Quaternion.LookRotation(mLadder.transform.forward, Vector3.up);
                PlayerConst.rTargetPosition = mLadder.climbUpPos;
                mClimbLadderType = ClimbLadderType.ClimbUpMatching;
                break;
            case ClimbLadderType.PrepareForClimbingDown:
                PlayerConst.rTargetRotation = Quaternion.LookRotation(mLadder.transform.forward, Vector3.up);
                PlayerConst.rTargetPosition = mLadder.climbDownPos;
                mClimbLadderType = ClimbLadderType.ClimbDownMatching;
                break;
            case ClimbLadderType.PrePareForClimbingFromJump:
                PlayerConst.rTargetRotation = Quaternion.LookRotation(mLadder.transform.forward, Vector3.up);
                // A jump can meet the ladder mid-height, so the level is recorded from the current
                // position and the target is that level's position.
                mLadder.recordLevel(Const.player.transform.position);
                PlayerConst.rTargetPosition = mLadder.getCurLevelPosition();
                mClimbLadderType = ClimbLadderType.FromJumpMatching;
                break;
            case ClimbLadderType.PrePareForClimbing:
                PlayerConst.rTargetRotation = Quaternion.LookRotation(mLadder.transform.forward, Vector3.up);
                mLadder.recordLevel(Const.player.transform.position);
                PlayerConst.rTargetPosition = mLadder.getCurLevelPosition();
                mClimbLadderType = ClimbLadderType.ClimbingMatching;
                break;
            case ClimbLadderType.ClimbUpMatching:
                // Blends toward the target each frame with t equal to Time.deltaTime times 15. At
                // 60 frames per second t is 0.25, so a quarter of the remaining gap closes per
                // frame. Below 15 frames per second t reaches 1 and the player lands on the target
                // at once.
                Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 15.0f);
                Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 15.0f);
                AnimatorStateInfo main1 = animator.GetCurrentAnimatorStateInfo(0);
                // Snaps to the target once layer 0 is in the EntryLadder-tagged state and this
                // state is 60 percent through. The exact assignment removes any gap the blend
                // left. Climbing down waits for 20 percent and entry from a jump waits for 40
                // percent.
                if (main1.IsTag(TAG_ENTERLADDER) && stateInfo.normalizedTime >= 0.6f)
                {
                    Const.player.transform.position = PlayerConst.rTargetPosition;
                    Const.player.transform.rotation = PlayerConst.rTargetRotation;
                    mClimbLadderType = ClimbLadderType.Climbing;
                }
                break;
            case ClimbLadderType.ClimbDownMatching:
                Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 15.0f);
                Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 15.0f);
                AnimatorStateInfo main2 = animator.GetCurrentAnimatorStateInfo(0);
                if (main2.IsTag(TAG_ENTERLADDER) && stateInfo.normalizedTime >= 0.2f)
                {
                    Const.player.transform.position = PlayerConst.rTargetPosition;
                    Const.player.transform.rotation = PlayerConst.rTargetRotation;
                    mClimbLadderType = ClimbLadderType.Climbing;
                }
                break;
            case ClimbLadderType.FromJumpMatching:
                Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 15.0f);
                Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 15.0f);
                AnimatorStateInfo main3 = animator.GetCurrentAnimatorStateInfo(0);
                if (main3.IsTag(TAG_ENTERLADDER) && stateInfo.normalizedTime >= 0.4f)
                {
                    Const.player.transform.position = PlayerConst.rTargetPosition;
                    Const.player.transform.rotation = PlayerConst.rTargetRotation;
                    mClimbLadderType = ClimbLadderType.Climbing;
                }
                break;
            case ClimbLadderType.ClimbingMatching:
                // This entry applies the stored pose at once, with no blending and no wait on the
                // entry animation.
                Const.player.transform.position = PlayerConst.rTargetPosition;
                Const.player.transform.rotation = PlayerConst.rTargetRotation;
                mClimbLadderType = ClimbLadderType.Climbing;
                break;
            case ClimbLadderType.Climbing:
                DoClimbing(animator, stateInfo);
                break;
            // ClimbEnd does nothing, so a finished climb or a handed-off jump no longer moves the
            // player.
            case ClimbLadderType.ClimbEnd:
                break;
        }
    }

    /// <summary>
    /// Reads the stick and sends vSpeed, hSpeed and backwardKey to the animator. It starts a jump
    /// when the current state's look tag, an A press and the stick agree. Each jump either catches
    /// a nearby climbable object at an offset hold point or falls free, and then calls
    /// TransferJumpState.
    /// </summary>
    void DoClimbing(Animator animator, AnimatorStateInfo stateInfo)
    {
        float vSpeed = Const.playerGlobalVariableAgent.InputLeftStickY;
        float hSpeed = Const.playerGlobalVariableAgent.InputLeftStickX;

        // Makes stick X relative to the ladder. With the camera within 70 degrees of the player's
        // facing, stick X is kept; beyond 110 degrees it is negated; in between it is zeroed. For
        // example, at 150 degrees a stick X of 0.5 becomes -0.5.
        if (Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.PlayerCamera.forward) < 70)
        {
            hSpeed *= 1.0f;
        }
        else if(Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.PlayerCamera.forward) > 110)
        {
            hSpeed *= -1.0f;
        }
        else
        {
            hSpeed = 0;
        }

        bool jump = Const.playerGlobalVariableAgent.InputAButtonDown;
        // Camera forward flattened onto the horizontal plane, so camera pitch does not affect the
        // angle tests below.
        Vector3 planeCamera = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerCamera.forward, new Vector3(1, 0, 1)).normalized;

        // Arms the backward jump automatically when the flattened camera looks across the ladder
        // (70 to 110 degrees from the player's facing) and the input points within 20 degrees of
        // straight behind the player.
        if (Vector3.Angle(planeCamera, Const.player.transform.forward) >= 70.0f 
            && Vector3.Angle(planeCamera, Const.player.transform.forward) <= 110.0f
            && Vector3.Angle(Const.playerGlobalVariableAgent.GetInputDirection(), Const.player.transform.forward) >= 160.0f)
        {
            mJumpBackwardKey = true;
        }
        else if(mJumpBackwardKey == true && mHandControl == false)
        {
            mJumpBackwardKey = false;
        }
        else if(mJumpBackwardKey == false && Const.playerGlobalVariableAgent.InputLeftBumperButtonDown == true)
        {
            mJumpBackwardKey = true;
            mHandControl = true;
        }
        else if(mJumpBackwardKey == true && Const.playerGlobalVariableAgent.InputLeftBumperButtonDown == true)
        {
            mJumpBackwardKey = false;
            mHandControl = false;
        }

        animator.SetFloat(HASH_VSPEED, vSpeed);
        animator.SetFloat(HASH_HSPEED, hSpeed);
        animator.SetBool(HASH_BACKAWARDKEY, mJumpBackwardKey);

        //Look to left
        if (
            stateInfo.IsTag(TAG_LOOKLEFT)
            && jump == true
            && hSpeed < -0.9f
            && !mJumpBackwardKey
            && !animator.IsInTransition(0)
            )
        {
            // A left jump needs the LookLeft state, an A press this frame, a camera-corrected
            // stick X below -0.9, no armed backward jump, and no layer 0 transition. The ladder is
            // then asked for an object to catch on its left.
            ClimbableObject rCatchClimbObject = mLadder.getCatchClimbObject(JumpToDirection.Left, Const.player.transform.position);
            if (rCatchClimbObject != null)
            {
                PlayerConst.rCurrentClimbableObject = rCatchClimbObject;
                // The catch point is approached from the right, and an offset per object type sets
                // the hold. An edge shifts 0.2 right and 0.06 forward, a ladder 0.22 right, and a
                // ClimbableCirrus 0.08 right. The first matching type wins, and any other type
                // keeps the bare catch point.
                Vector3 rTargetPosition = rCatchClimbObject.getCatchPoint(JumpFromDirection.Right, Const.player.transform.position);
                //Move to proper hold place
                if ((rCatchClimbObject as ClimbableEdge) != null)
                {
                    rTargetPosition = rTargetPosition + rCatchClimbObject.RightDirection * 0.2f + rCatchClimbObject.mForwardDirection * 0.06f;
                }
                else if ((rCatchClimbObject as ClimbableLadder) != null)
                {
                    rTargetPosition += rCatchClimbObject.RightDirection * 0.22f;
                }
                else if((rCatchClimbObject as ClimbableCirrus) != null)
                {
                    rTargetPosition += rCatchClimbObject.RightDirection * 0.08f;
                }

                Quaternion TargetRotation = Quaternion.LookRotation(rCatchClimbObject.mForwardDirection, Vector3.up);
                // Registers the caught object and the side it is approached from, and gives the
                // jump an exact target position and rotation.
                PlayerConst.climbableObjectMessage.regsiter(rCatchClimbObject.getType(), rCatchClimbObject, JumpFromDirection.Right);
                JumpState.JumpMessage.useWithCannotInterrupt(JumpState.JumpType.Left, rTargetPosition, TargetRotation);
            }
            else
            {
                // With nothing to catch, the player jumps free, turned to the ladder's left with
                // no target position. The ladder is remembered so checkJumpFromGroundToLadder
                // ignores it until OnPostJumpEnd clears it.
                PlayerConst.rCurrentClimbableObject = mLadder;
                PlayerConst.rTargetDirection = -mLadder.RightDirection;
                Quaternion TargetRotation = Quaternion.LookRotation(-mLadder.RightDirection, Vector3.up);
                JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.LeftFree, null, TargetRotation);
                mCurJumpDownClimbLadder = mLadder;
                JumpState.JumpMessage.OnPostJumpEnd = ClearCurJumpDownClimbaleLadder;
            }
            // Both side jumps send event 24; the backward jump sends 43.
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[24]);
            // Comes after the jump message is filled. It sets PlayerState to Jump and the phase to
            // ClimbEnd, so DoAction does nothing more on this ladder.
            TransferJumpState(animator);
        }
        //Look to right
        else if (
            stateInfo.IsTag(TAG_LOOKRIGHT)
            && jump == true
            && hSpeed > 0.9f
            && !mJumpBackwardKey
            && !animator.IsInTransition(0)
            )
        {
            // Mirror of the left jump: stick X must be above 0.9 and the catch is approached from
            // the left, so each sideways offset is subtracted instead of added.
            ClimbableObject rCatchClimbObject = mLadder.getCatchClimbObject(JumpToDirection.Right, Const.player.transform.position);
            if (rCatchClimbObject != null)
            {
                PlayerConst.rCurrentClimbableObject = rCatchClimbObject;
                Vector3 rTargetPosition = rCatchClimbObject.getCatchPoint(JumpFromDirection.Left, Const.player.transform.position);
                //Move to proper hold place
                if ((rCatchClimbObject as ClimbableEdge) != null)
                {
                    rTargetPosition = rTargetPosition - rCatchClimbObject.RightDirection * 0.2f + rCatchClimbObject.mForwardDirection * 0.06f;
                }
                else if ((rCatchClimbObject as ClimbableLadder) != null)
                {
                    rTargetPosition -= rCatchClimbObject.RightDirection * 0.22f;
                }
                else if((rCatchClimbObject as ClimbableCirrus) != null)
                {
                    rTargetPosition -= rCatchClimbObject.RightDirection * 0.08f;
                }

                Quaternion TargetRotation = Quaternion.LookRotation(rCatchClimbObject.mForwardDirection, Vector3.up);
                PlayerConst.climbableObjectMessage.regsiter(rCatchClimbObject.getType(), rCatchClimbObject, JumpFromDirection.Left);
                JumpState.JumpMessage.useWithCannotInterrupt(JumpState.JumpType.Right, rTargetPosition, TargetRotation);
            }
            else
            {
                PlayerConst.rCurrentClimbableObject = mLadder;
                PlayerConst.rTargetDirection = mLadder.RightDirection;
                Quaternion TargetRotation = Quaternion.LookRotation(mLadder.RightDirection, Vector3.up);
                JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.RightFree, null, TargetRotation);
                mCurJumpDownClimbLadder = mLadder;
                JumpState.JumpMessage.OnPostJumpEnd = ClearCurJumpDownClimbaleLadder;
            }
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[24]);
            TransferJumpState(animator);
        }
        else if (
            stateInfo.IsTag(TAG_LOOKBACK)
            )
        {
            // In the LookBack state only the A press, the armed backward flag and the absence of a
            // transition are tested; stick X is not checked.
            if (jump == true && mJumpBackwardKey && !animator.IsInTransition(0))
            {
                ClimbableObject rCatchClimbObject = mLadder.getCatchClimbObject(JumpToDirection.Backward, Const.player.transform.position);
                if (rCatchClimbObject != null)
                {
                    PlayerConst.rCurrentClimbableObject = rCatchClimbObject;
                    // Offsets pull the hold back along the object's forward: 0.15 for an edge,
                    // 0.08 for a ladder, 0.2 for a ClimbableCirrus.
                    Vector3 rTargetPosition = rCatchClimbObject.getCatchPoint(JumpFromDirection.Forward, Const.player.transform.position);
                    //Move to proper hold place
                    if ((rCatchClimbObject as ClimbableEdge) != null)
                    {
                        rTargetPosition = rTargetPosition - rCatchClimbObject.mForwardDirection * 0.15f;
                    }
                    else if ((rCatchClimbObject as ClimbableLadder) != null)
                    {
                        rTargetPosition -= rCatchClimbObject.mForwardDirection * 0.08f;
                    }
                    else if ((rCatchClimbObject as ClimbableCirrus) != null)
                    {
                        rTargetPosition -= rCatchClimbObject.mForwardDirection * 0.2f;
                    }

                    Quaternion TargetRotation = Quaternion.LookRotation(rCatchClimbObject.mForwardDirection, Vector3.up);
                    PlayerConst.climbableObjectMessage.regsiter(rCatchClimbObject.getType(), rCatchClimbObject, JumpFromDirection.Forward);
                    JumpState.JumpMessage.useWithCannotInterrupt(JumpState.JumpType.Backward, rTargetPosition, TargetRotation);
                }
                else
                {
                    // A free backward jump turns the player away from the ladder's front.
                    PlayerConst.rCurrentClimbableObject = mLadder;
                    PlayerConst.rTargetDirection = -mLadder.mForwardDirection;

                    Quaternion TargetRotation = Quaternion.LookRotation(-mLadder.mForwardDirection, Vector3.up);
                    JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.BackwardFree, null, TargetRotation);
                    mCurJumpDownClimbLadder = mLadder;
                    JumpState.JumpMessage.OnPostJumpEnd = ClearCurJumpDownClimbaleLadder;
                }
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[43]);
                TransferJumpState(animator);
            }
        }
    }

    /// <summary>
    /// Hands the player to the jump: PlayerState and the Jump trigger drive the animator, and
    /// ClimbEnd stops DoAction and lets the ground check run again.
    /// </summary>
    public void TransferJumpState(Animator animator)
    {
        animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerStateFlag.Jump);
        animator.SetTrigger(HASH_JUMP);
        mClimbLadderType = ClimbLadderType.ClimbEnd;
    }

    /// <summary>
    /// Called when LadderUpAdjust or LadderDownAdjust exits. It forces Climbing after their
    /// animation, whatever phase DoAction had reached.
    /// </summary>
    public void SetLadderType()
    {
        mClimbLadderType = ClimbLadderType.Climbing;
    }

    bool CheckJumpCanInterrupt()
    {
        return JumpState.JumpMessage.canInterrupt;
    }

    /// <summary>
    /// Looks for a ladder overlapping a capsule around the player's body and, if the player is
    /// idle, picks a climb up or down. It returns true only after storing the ladder and a Prepare
    /// value, which OnStateMachineEnter and DoAction then read.
    /// </summary>
    public bool CheckGroundToLadder()
    {
        Collider[] col = Physics.OverlapCapsule(Const.player.transform.position + Const.player.transform.up * 0.25f, Const.player.transform.position + Const.player.transform.up * 1.25f, Radius, ClimbLayer);
        ClimbableLadder rLadder = null;

        int count = col.Length;
        if (count > 0)
        {
            // Takes the first overlapping collider that has a ClimbableLadder; later colliders are
            // ignored.
            for (int i = 0; i < count; i++)
            {
                rLadder = col[i].GetComponent<ClimbableLadder>();
                if (rLadder != null) break;
            }
        }

        if (rLadder == null)
        {
            return false;
        }

        // Only an idle player starts a climb from the ground. During a climb or a jump, this
        // method returns false.
        if (mClimbLadderType == ClimbLadderType.ClimbEnd)
        {
            // Climbing up is tested first and wins. If it applies but the stick test fails,
            // climbing down is not tried. Climbing up needs the input within 80 degrees of the
            // ladder's forward and no layer 0 transition.
            if (rLadder.checkIfCanClimbUp(Const.player.transform))
            {
                if (Vector3.Angle(rLadder.mForwardDirection, Const.playerGlobalVariableAgent.GetInputDirection()) <= 80.0f && Const.playerGlobalVariableAgent.PlayerAnimator.IsInTransition(0) == false)
                {
                    mLadder = rLadder;
                    PlayerConst.rCurrentClimbableObject = mLadder;
                    mClimbLadderType = ClimbLadderType.PrepareForClimbingUp;
                    return true;
                }
            }
            else if(rLadder.checkIfCanClimbDown(Const.player.transform))
            {
                // Climbing down accepts no input at all, or input within 80 degrees of the
                // ladder's backward direction. No transition test is made here.
                if (Const.playerGlobalVariableAgent.GetInputDirection() == Vector3.zero || Vector3.Angle(-rLadder.mForwardDirection, Const.playerGlobalVariableAgent.GetInputDirection()) <= 80.0f)
                {
                    mLadder = rLadder;
                    PlayerConst.rCurrentClimbableObject = mLadder;
                    mClimbLadderType = ClimbLadderType.PrepareForClimbingDown;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Catches a ladder hit during a jump. PlayerConst.Hit is read only after ClimbDetect returns
    /// true.
    /// </summary>
    public bool checkJumpFromGroundToLadder()
    {
        ClimbableLadder rLadder = null;
        if (Const.playerGlobalVariableAgent.PlayerStateDetect.ClimbDetect())
        {
            rLadder = PlayerConst.Hit.collider.GetComponent<ClimbableLadder>();
        }
        if(rLadder == null)
        {
            return false;
        }

        //To prevent repeatlly jump to ladder
        if(mCurJumpDownClimbLadder != null && mCurJumpDownClimbLadder == rLadder)
        {
            return false;
        }

        // On success the climb counts as an entry from a jump, so DoAction records the level from
        // the player's position rather than resetting to an end.
        if (rLadder.checkCanJumpToLadder(Const.player.transform))
        {
            mLadder = rLadder;
            PlayerConst.rCurrentClimbableObject = mLadder;
            mClimbLadderType = ClimbLadderType.PrePareForClimbingFromJump;
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Entry check used while jumping; nothing happens unless the current jump can be interrupted.
    /// A registered catch target takes priority, and if it is not a ladder the result is false
    /// without trying the ground-jump check. Only with nothing registered does it fall back to
    /// checkJumpFromGroundToLadder.
    /// </summary>
    public bool CheckJumpToLadder()
    {
        if (CheckJumpCanInterrupt())
        {
            if (PlayerConst.climbableObjectMessage.hasRegister)
            {
                if (PlayerConst.climbableObjectMessage.climbableObjectType == ClimbableObjectType.Ladder)
                {
                    mLadder = PlayerConst.climbableObjectMessage.getClimbableObject<ClimbableLadder>();
                    PlayerConst.rCurrentClimbableObject = mLadder;
                    mClimbLadderType = ClimbLadderType.PrePareForClimbing;
                    return true;
                }
                return false;
            }
            else
            {
                return checkJumpFromGroundToLadder();
            }

        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Forces ClimbEnd so DoAction stops moving the player.
    /// </summary>
    public void SetClimbExit()
    {
        mClimbLadderType = ClimbLadderType.ClimbEnd;
    }
}
