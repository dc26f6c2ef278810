/*
 * Picks which of two sound spheres is enabled, based on the player animator's base-layer state.
 * The fast sphere is used in Move with Forward at 1.1 or more. The slow sphere is used in Move
 * below that, in LockMove, in jump-exit or landing-end states, and late in a lock jump. Neither is
 * used otherwise. Each branch writes only when the collider it turns on is currently off.
 */
using UnityEngine;

public class SoundSwitchControl : MonoBehaviour {

    [SerializeField] SphereCollider FastMoveCollider;

    [SerializeField] SphereCollider SlowMoveCollider;

    readonly string TAG_JUMPEXIT = "Jump_Exit";
    readonly string TAG_JUMPINGEND = "Jumping_End";
    readonly string TAG_LOCKJUMP = "LockJump";
    readonly string NAME_MOVE = "Move";
    readonly string NAME_LOCKMOVE = "LockMove";
    readonly int HASH_FORWARD = Animator.StringToHash("Forward");

    void Update()
    {
        AnimatorStateInfo info = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);

        // Tags are checked first, so a state carrying one of these tags uses the slow sphere even
        // if it is named Move.
        if (info.IsTag(TAG_JUMPEXIT) || info.IsTag(TAG_JUMPINGEND))
        {
            if (!SlowMoveCollider.enabled)
            {
                FastMoveCollider.enabled = false;
                SlowMoveCollider.enabled = true;
            }
        }
        else if (info.IsName(NAME_MOVE))
        {
            // The threshold is 1.1 on both sides, so there is no hysteresis band. Example: Forward
            // 1.2 switches to fast, and 1.0 switches to slow.
            if (!FastMoveCollider.enabled && Const.playerGlobalVariableAgent.PlayerAnimator.GetFloat(HASH_FORWARD) >= 1.1f)
            {
                FastMoveCollider.enabled = true;
                SlowMoveCollider.enabled = false;
            }
            else if (!SlowMoveCollider.enabled && Const.playerGlobalVariableAgent.PlayerAnimator.GetFloat(HASH_FORWARD) < 1.1f)
            {
                FastMoveCollider.enabled = false;
                SlowMoveCollider.enabled = true;
            }
        }
        else if (info.IsName(NAME_LOCKMOVE) || (info.IsTag(TAG_LOCKJUMP) && info.normalizedTime >= 0.7f))
        {
            if (!SlowMoveCollider.enabled)
            {
                FastMoveCollider.enabled = false;
                SlowMoveCollider.enabled = true;
            }
        }
        else if (!info.IsName(NAME_MOVE) && !info.IsTag(TAG_JUMPEXIT) && !info.IsTag(TAG_JUMPINGEND) && !info.IsName(NAME_LOCKMOVE))
        {
            // Reached by all remaining states. The only lock-jump case left here is before 0.7,
            // because the later part was taken above.
            if (!info.IsTag(TAG_LOCKJUMP) || info.IsTag(TAG_LOCKJUMP) && info.normalizedTime < 0.7f)
            {
                FastMoveCollider.enabled = false;
                SlowMoveCollider.enabled = false;
            }
        }
    }
}
