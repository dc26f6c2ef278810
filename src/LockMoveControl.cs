/*
 * Strafing movement while locked on. Each root-motion tick smooths the stick input, in the
 * player's local space, into the vSpeed and hSpeed blend values. While PlayerState is still
 * LockCompound, it also moves the player through PlayerTransforming. It then checks, in priority
 * order, for a sword attack, archery, falling, balance, the left bumper and A. The first match
 * writes PlayerState or the A trigger once, and mHasEnd blocks further checks until the state is
 * entered again.
 */
using UnityEngine;

public class LockMoveControl : StateMachineBehaviour
{
    bool mHasEnd;
    bool mBeginAttack;
    float mTimeCounter;
    float mVSpeed;
    float mHSpeed;

    readonly string NAME_BOWBEGIN = "BowBegin";
    readonly int HASH_ABUTTON = Animator.StringToHash("AButton");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");
    readonly int HASH_BALANCESTATE = Animator.StringToHash("BalanceState");
    readonly int HASH_VSPEED = Animator.StringToHash("vSpeed");
    readonly int HASH_HSPEED = Animator.StringToHash("hSpeed");
    readonly int HASH_ENTRYTYPE = Animator.StringToHash("EntryType");

    public float StoreTime = 0.3f;

    override public void OnStateEnter(Animator  animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Resets the one-shot flag and the smoothed blend values, so each entry starts the blend
        // from a standstill.
        animator.ResetTrigger(HASH_ABUTTON);
        mHasEnd = false;
        mBeginAttack = false;
        mTimeCounter = 0;
        mVSpeed = 0;
        mHSpeed = 0;
    }

    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // When NoJumpDetect is true, the whole tick is skipped, including input smoothing and
        // movement.
        if(Const.playerGlobalVariableAgent.PlayerStateDetect.NoJumpDetect())
        {
            return;
        }

        GetInput(animator);

        // Movement runs only while PlayerState is LockCompound, so it stops as soon as a branch
        // below changes PlayerState, even before the state exits.
        if((PlayerConst.PlayerState)animator.GetInteger(HASH_PLAYERSTATE) == PlayerConst.PlayerState.LockCompound)
        {
            Const.playerGlobalVariableAgent.PlayerTransforming();
        }

        // Checked after the input and movement steps, so the blend keeps updating after a branch
        // has fired.
        if(mHasEnd)
        {
            return;
        }

        // Same priority order as the locked idle state: with a sword, an X press beats every later
        // check.
        if(Const.playerGlobalVariableAgent.HasSword && Const.playerGlobalVariableAgent.InputXButtonDown)
        {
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
        else if(Const.playerGlobalVariableAgent.InputAButtonDown)
        {
            // EntryType comes from the stick direction relative to facing, using 45-degree cones.
            // For example, input 30 degrees right of forward gives Forward, and 60 degrees gives
            // Right (30 degrees from right). On an exact boundary the earlier check wins.
            if(Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 45)
            {
                animator.SetInteger(HASH_ENTRYTYPE, (int)PlayerConst.EntryType.Forward);
            }
            else if(Vector3.Angle(-Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 45)
            {
                animator.SetInteger(HASH_ENTRYTYPE, (int)PlayerConst.EntryType.Back);
            }
            else if(Vector3.Angle(Const.player.transform.right, Const.playerGlobalVariableAgent.GetInputDirection()) <= 45)
            {
                animator.SetInteger(HASH_ENTRYTYPE, (int)PlayerConst.EntryType.Right);
            }
            else if(Vector3.Angle(-Const.player.transform.right, Const.playerGlobalVariableAgent.GetInputDirection()) <= 45)
            {
                animator.SetInteger(HASH_ENTRYTYPE, (int)PlayerConst.EntryType.Left);
            }

            // If no cone matches, EntryType keeps its previous value, but the A trigger still
            // fires.
            animator.SetTrigger(HASH_ABUTTON);
            mHasEnd = true;
        }
    }

    /// <summary>
    /// Converts world input to local space, so z is forward/back and x is right/left. Each smoothed
    /// value then moves toward its target by at most 10 per second. For example, at 50 fps the step
    /// is 0.2, so going from 0 to 1 takes five ticks.
    /// </summary>
    private void GetInput(Animator animator)
    {
        Vector3 temp = Const.player.transform.InverseTransformDirection(Const.playerGlobalVariableAgent.GetInputDirection());

        mVSpeed = Mathf.MoveTowards(mVSpeed, temp.z, Time.deltaTime * 10);
        mHSpeed = Mathf.MoveTowards(mHSpeed, temp.x, Time.deltaTime * 10);

        animator.SetFloat(HASH_VSPEED, mVSpeed);
        animator.SetFloat(HASH_HSPEED, mHSpeed);
    }
}
