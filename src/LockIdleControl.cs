/*
 * Idle state while locked on. Entry zeroes the velocity, the A trigger and the vSpeed/hSpeed
 * blend. Each root-motion tick then checks, in priority order, for a sword attack, archery,
 * falling, balance, the left bumper and a standing A press, and takes the first match once. The
 * chosen branch writes PlayerState or a trigger for the controller's transitions.
 */
using UnityEngine;

public class LockIdleControl : StateMachineBehaviour
{
    bool mHasEnd;
    float mTimeCounter;
    bool mBeginAttack;

    readonly string NAME_BOWBEGIN = "BowBegin";
    readonly int HASH_ABUTTON = Animator.StringToHash("AButton");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");
    readonly int HASH_BALANCESTATE = Animator.StringToHash("BalanceState");
    readonly int HASH_VSPEED = Animator.StringToHash("vSpeed");
    readonly int HASH_HSPEED = Animator.StringToHash("hSpeed");

    public float StoreTime = 0.3f;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;

        // Triggers stay set until consumed, so an A trigger left over from before would otherwise
        // fire the A transition at once.
        animator.ResetTrigger(HASH_ABUTTON);
        mHasEnd = false;
        mBeginAttack = false;
        mTimeCounter = 0;
        animator.SetFloat(HASH_VSPEED, 0);
        animator.SetFloat(HASH_HSPEED, 0);
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Once a branch is taken, no further checks run until the state is entered again.
        if(mHasEnd)
        {
            return;
        }

        // Priority comes from the else-if order: with a sword, an X press wins even when archery
        // or a fall is also detected on the same tick.
        if(Const.playerGlobalVariableAgent.HasSword && Const.playerGlobalVariableAgent.InputXButtonDown)
        {
            // Before the attack starts, the raise-hand weight and layer index 6 are zeroed.
            // AttackState 1 is the same value the moving lock state sets for this input.
            PlayerConst.rRaiseHandAnimationWeight = 0;
            animator.SetLayerWeight(6, 0);
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Attack);
            animator.SetInteger(HASH_ATTACKSTATE, 1);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.PlayerArcheryDetect())
        {
            Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(true);
            Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_BOWBEGIN, 0, 0);
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Archery);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.PlayerFallDownDetect())
        {
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.LockToFallDown);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.PlayerStateDetect.BalanceDetect())
        {
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.Balance);
            animator.SetInteger(HASH_BALANCESTATE, 0);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.InputLeftBumperButtonDown)
        {
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerConst.PlayerState.LockMove);
            mHasEnd = true;
        }
        else if(Const.playerGlobalVariableAgent.InputAButtonDown && Const.playerGlobalVariableAgent.GetInputDirection() == Vector3.zero)
        {
            // A only fires with zero stick input; an A press with a direction held does nothing
            // here, whereas the moving state turns the direction into EntryType.
            animator.SetTrigger(HASH_ABUTTON);
            mHasEnd = true;
        }
    }
}
