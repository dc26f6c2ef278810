/*
 * Animator sub-state-machine behaviour for climbing a ClimbableRattan. checkJumpFromGroundToRattan
 * is public and is not called within this class; when it succeeds, it stores the rattan from
 * PlayerConst.Hit along with a target pose, and that is what entering the climb relies on.
 * Entering the sub-machine turns off physics and ground IK and zeroes the speed parameters. On
 * each layer-0 move, at most once per Time.time, the player is moved, the rattan checks its limits
 * and a phase machine advances: the player eases into the target pose, stick input is fed to the
 * animator, and the A button launches a backward jump. The rattan that was jumped from cannot be
 * grabbed again until the jump's end callback clears it.
 */
using UnityEngine;
namespace FastMatchingState
{
    public class ClimbRattanState : AnimatorUtils.NamedAnimatorSMB
    {

        /// <summary>
        /// Phases stepped by doTranstion. PrePareForClimbingFromJump lasts one tick,
        /// FromJumpMatching lasts until the snap, Climbing lasts until transferJumpState sets
        /// ClimbEnd, and doTranstion does nothing in ClimbEnd.
        /// </summary>
        private enum ClimbRattanType
        {
            PrePareForClimbingFromJump,
            Climbing,
            FromJumpMatching,
            ClimbEnd
        }

        private readonly string TAG_LOOKBACK = "LookBack";
        private readonly string NAME_RATTANIDLE = "Rattan_Idle";

        /// <summary>
        /// Parameter hashes are computed once per instance, so the per-frame Set calls avoid
        /// hashing strings.
        /// </summary>
        private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
        private readonly int HASH_HSPEED = Animator.StringToHash("hSpeed");
        private readonly int HASH_VSPEED = Animator.StringToHash("vSpeed");
        private readonly int HASH_BACKAWARDKEY = Animator.StringToHash("backwardKey");
        private readonly int HASH_JUMP = Animator.StringToHash("Jump");
        private readonly int HASH_CANMOVEUP = Animator.StringToHash("canMoveUp");
        private readonly int HASH_CANMOVEDOWN = Animator.StringToHash("canMoveDown");

        [HideInInspector]
        public PhysicsChecker ClimbRattanChecker;
        
        private ClimbRattanType mClimbRattanType;
        /// <summary>
        /// The rattan the player last jumped off. checkJumpFromGroundToRattan refuses to grab it
        /// again while it is set.
        /// </summary>
        private ClimbableRattan mCurJumpDownClimbRattan;
        private ClimbableRattan mCurClimbRattan;
        /// <summary>
        /// Set when the jump-off starts so that doClimbing ignores input for the rest of the climb.
        /// It is reset on sub-machine entry.
        /// </summary>
        private bool mHasEnd = false;
        /// <summary>
        /// OnStateMove can be called more than once in a frame, for example for both states of a
        /// transition, and this timestamp keeps the work to once per frame.
        /// </summary>
        float mLastTime = 0.0f;
        override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            
            if (layerIndex != 0)
            {
                return;
            }

            if (Time.time == mLastTime)
            {
                return;
            }
            mLastTime = Time.time;

            Const.playerGlobalVariableAgent.PlayerTransforming2(null);
            
           
            // mCurClimbRattan is assigned only by checkJumpFromGroundToRattan, so that call must
            // succeed before this sub-machine runs.
            mCurClimbRattan.checkLimit(Const.player.transform.position);
            doTranstion(animator, stateInfo);
        }

        override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
        {
            Debug.Log("Enter ClimbRattanState");
            animator.SetInteger(HASH_PLAYERSTATE, (int)CreateJsonObject.statedata.state.Climb);
            Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
            Const.playerGlobalVariableAgent.setGroundIKEnable(false);
            mHasEnd = false;
            animator.SetFloat(HASH_HSPEED, 0);
            animator.SetFloat(HASH_VSPEED, 0);
            animator.SetBool(HASH_BACKAWARDKEY, false);
            Const.playerGlobalVariableAgent.GroundFBBIKUpdate(0);

            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[18]);//RYL_k_foliage_s_Climb_plr_Start_1
        }

        override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
        {
            Debug.Log("Exit ClimbRattanState");
            animator.SetBool(HASH_BACKAWARDKEY, false);
        }

        private void doTranstion(Animator animator, AnimatorStateInfo stateInfo)
        {
            switch (mClimbRattanType)
            {
                // The first tick only advances the phase, so easing starts on the next move.
                case ClimbRattanType.PrePareForClimbingFromJump:
                    mClimbRattanType = ClimbRattanType.FromJumpMatching;
                    break;

                case ClimbRattanType.FromJumpMatching:

                    // Each frame closes Time.deltaTime * 15 of the gap, which is 0.25 at 60 fps,
                    // leaving about 42% after three frames. Above about 0.067 s per frame the
                    // factor passes 1 and Lerp clamps it, which lands exactly on the target.
                    Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 15);
                    Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 15);

                    // Once layer 0 has left its transition and 10% of the state has played, the
                    // pose is set exactly to remove any residual gap before climbing starts.
                    if (!animator.IsInTransition(0) && stateInfo.normalizedTime >= 0.1f)
                    {
                        Const.player.transform.position = PlayerConst.rTargetPosition;
                        Const.player.transform.rotation = PlayerConst.rTargetRotation;
                        mClimbRattanType = ClimbRattanType.Climbing;
                    }
                    break;

                case ClimbRattanType.Climbing:
                    doClimbing(animator, stateInfo);
                    break;
            }
        }


        private void doClimbing(Animator animator, AnimatorStateInfo stateInfo)
        {
            if (mHasEnd)
            {
                return;
            }
            float leftStickY = Const.playerGlobalVariableAgent.InputLeftStickY;
            float leftStickX = Const.playerGlobalVariableAgent.InputLeftStickX;

            Vector3 inputV;
            Vector3 cameraForwardV = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerCamera.forward, new Vector3(1, 0, 1));
            inputV = cameraForwardV.normalized;

            bool isInputAButtonDown = Const.playerGlobalVariableAgent.InputAButtonDown;

            animator.SetFloat(HASH_VSPEED, leftStickY);
            animator.SetFloat(HASH_HSPEED, leftStickX );
            animator.SetBool(HASH_CANMOVEUP, mCurClimbRattan.canMoveUp);
            animator.SetBool(HASH_CANMOVEDOWN, mCurClimbRattan.canMoveDown);
            // The jump-off is accepted only from the idle clip and outside a transition.
            if (stateInfo.IsName(NAME_RATTANIDLE))
            {
                if (isInputAButtonDown && !animator.IsInTransition(0))
                {
                    PlayerConst.rCurrentClimbableObject = mCurClimbRattan;
                    mCurJumpDownClimbRattan = mCurClimbRattan;
                    // The jump's end callback clears the remembered rattan, which makes it
                    // grabbable again.
                    JumpState.JumpMessage.OnPostJumpEnd = clearCurJumpDownClimbaleEdge;
                    transferJumpState(animator);
                    mHasEnd = true;
                    // The jump heading is the reverse of the current facing, so the player leaps
                    // away from the rattan. The transform itself is then turned a further -11
                    // degrees about up.
                    PlayerConst.rTargetDirection = -Const.player.transform.forward;
                    Quaternion rTargetRotation = Quaternion.LookRotation(
                        PlayerConst.rTargetDirection, Vector3.up);
                    JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.BackwardFree, null, rTargetRotation);
                    Const.player.transform.Rotate(Vector3.up, -11);
                    // Zeroing the speeds stops the last stick values from lingering in the
                    // animator after the jump-off.
                    animator.SetFloat(HASH_HSPEED, 0);
                    animator.SetFloat(HASH_VSPEED, 0);
                }
            }
        }

        public bool checkJumpFromGroundToRattan()
        {
            // A grab needs the climb probe to succeed and the input within 60 degrees of facing,
            // so pushing sideways at 90 degrees returns false.
            if (Const.playerGlobalVariableAgent.PlayerStateDetect.ClimbDetect() &&
                    Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 60)
            {
               
                Collider collider = PlayerConst.Hit.collider;
                
                // Colliders without a ClimbableRattan, and the rattan just jumped off, are
                // rejected before any state is changed.
                ClimbableRattan climbRattan = collider.GetComponent<ClimbableRattan>();
                if (climbRattan == null)
                {
                    return false;
                }
                if (mCurJumpDownClimbRattan != null && mCurJumpDownClimbRattan == climbRattan)
                {
                    return false;
                }
                mCurClimbRattan = climbRattan;

                mClimbRattanType = ClimbRattanType.PrePareForClimbingFromJump;
                // The player faces into the surface, along the reversed normal. The position keeps
                // the player's height and sits 0.2 out along the normal and 0.1 up, so a hit at x
                // 3, z 5 with normal (0,0,-1) and player y 2 gives (3, 2.1, 4.8).
                PlayerConst.rTargetRotation = Quaternion.LookRotation(
                    -PlayerConst.Hit.normal, Vector3.up);
                PlayerConst.rTargetPosition = new Vector3(PlayerConst.Hit.point.x, 
                    Const.player.transform.position.y, PlayerConst.Hit.point.z) + 
                    PlayerConst.Hit.normal * 0.2f + Vector3.up * 0.1f;
                return true;
            }
            return false;
        }

        public void clearCurJumpDownClimbaleEdge()
        {
            mCurJumpDownClimbRattan = null;
        }

        public void transferJumpState(Animator animator)
        {
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[43]);//RYL_k_foliage_s_Skip_plr_Start_1	
            animator.SetInteger(HASH_PLAYERSTATE, (int)CreateJsonObject.statedata.state.Jump);
            animator.SetTrigger(HASH_JUMP);
            // ClimbEnd stops doTranstion from moving the player after the jump trigger is sent.
            mClimbRattanType = ClimbRattanType.ClimbEnd;
        }
    }
}
