/*
 * Handles the player's slide down a slope. Entry enables physics with ground IK and friction off,
 * swaps in PlayerMaterials[3], keeps only vertical velocity, and stores the flattened ground
 * normal from PlayerConst.Hit as the heading. Each update turns the player toward that heading.
 * After 0.3 s, strong sideways input nudges the player along its right axis. The state ends once:
 * with End when ExitSlopeDetect reports true, or with Jump on an A press. After that, mHasEnd
 * stops all further work.
 */
using UnityEngine;

public class SlopeControl : StateMachineBehaviour
{
    readonly int HASH_SLIDE = Animator.StringToHash("Slide");
    readonly int HASH_END = Animator.StringToHash("End");
    readonly int HASH_JUMP = Animator.StringToHash("Jump");
    bool mHasEnd;
    float DeltaTimer;
    Vector3 mTargetDirect;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        Const.playerGlobalVariableAgent.setFrictionEnable(false);

        Const.playerGlobalVariableAgent.PlayerCapsule.material = Const.playerGlobalVariableAgent.PlayerMaterials[3];
        animator.SetBool(HASH_SLIDE, false);
        mHasEnd = false;
        DeltaTimer = 0;

        // Horizontal velocity is discarded so the slide starts from the current fall speed only.
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = new Vector3(0, Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y, 0);

        // The heading is the ground normal with y removed, which points downhill. For example, a
        // normal of (0.3, 0.9, 0.4) gives (0.3, 0, 0.4).
        mTargetDirect = new Vector3(PlayerConst.Hit.normal.x, 0, PlayerConst.Hit.normal.z);
        Const.playerGlobalVariableAgent.GroundFBBIKUpdate(0);

        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[22]);
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerConst.rInteracting = false;

        Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[22]);
    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (mHasEnd)
        {
            return;
        }
        DeltaTimer += Time.deltaTime;
        Quaternion slopRotation = Quaternion.LookRotation(mTargetDirect, Vector3.up);
        Quaternion rRotation = Quaternion.Slerp(Const.player.transform.rotation, slopRotation, Time.deltaTime * 15);

        Const.player.transform.rotation = rRotation;
        Vector3 Move = Const.playerGlobalVariableAgent.GetInputDirection();
        // A nudge needs input of size 0.5 or more, at least 0.3 s in the state, and an input at
        // least 45° off facing. The sign of the cross product's y picks the side, with positive
        // meaning input to the right. The nudge moves 1.2 units per second.
        if (Move.magnitude >= 0.5f && DeltaTimer >= 0.3f &&
                        Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) >= 45f)
        {
            if (Vector3.Cross(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()).y >= 0)
            {
                Const.player.transform.localPosition += Const.player.transform.right * Time.deltaTime * 1.2f;
            }
            else
            {
                Const.player.transform.localPosition -= Const.player.transform.right * Time.deltaTime * 1.2f;
            }
        }

        // Exit detection takes priority over a jump in the same frame, and only that path restores
        // friction and ground IK before ending.
        if (Const.playerGlobalVariableAgent.PlayerStateDetect.ExitSlopeDetect())
        {
            Const.playerGlobalVariableAgent.setFrictionEnable(true);
            Const.playerGlobalVariableAgent.setGroundIKEnable(true);
            animator.SetTrigger(HASH_END);
            mHasEnd = true;
        }
        else if (Const.playerGlobalVariableAgent.InputAButtonDown)
        {
            animator.SetTrigger(HASH_JUMP);
            mHasEnd = true;
        }
    }
}
