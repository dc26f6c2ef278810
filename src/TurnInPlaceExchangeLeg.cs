/*
 * Turns the player in place toward PlayerConst.rTargetDirection at up to 1000 degrees per second
 * on every move tick. Outside transitions it sets MoveLeg to 1 and chooses IdleLeg for the turn
 * direction. In PlayerState 1, holding input for more than 0.2 s fires Stop. If the clip reaches
 * 80% first, End fires instead. Either one sets mHasEnd, after which only the rotation continues.
 */
using UnityEngine;

public class TurnInPlaceExchangeLeg : StateMachineBehaviour
{
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");
    readonly int HASH_TURNINPLACE = Animator.StringToHash("TurnInPlace");
    readonly int HASH_SWITCH = Animator.StringToHash("Switch");
    readonly int HASH_STOP = Animator.StringToHash("Stop");
    readonly int HASH_END = Animator.StringToHash("End");
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly float mTurnSpeed = 1000.0f;
    bool mHasEnd = false;
    float timing = 0.0f;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        timing = 0.0f;
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (mHasEnd)
        {
            Quaternion rTargetRotation = Quaternion.LookRotation(PlayerConst.rTargetDirection, Vector3.up);
            Const.player.transform.rotation = Quaternion.RotateTowards(Const.player.transform.rotation,
                rTargetRotation, Time.deltaTime * mTurnSpeed);
            return;
        }

        if (!animator.IsInTransition(0))
        {
            // IdleLeg flips when the standing leg and turn sign disagree (-1 with a positive turn,
            // or 1 with a negative one); otherwise it is clamped to [-1, 1]. IdleLeg 1 with
            // TurnInPlace -30 gives -1, and 0.4 stays 0.4. A flipped value no longer matches the
            // condition, so running this every frame does not toggle it back.
            if (animator.GetFloat(HASH_IDLELEG) == -1 && animator.GetFloat(HASH_TURNINPLACE) > 0 ||
                        animator.GetFloat(HASH_IDLELEG) == 1 && animator.GetFloat(HASH_TURNINPLACE) < 0)
            {
                Debug.Log("原地转向换脚");
                animator.SetFloat(HASH_MOVELEG, 1);
                animator.SetFloat(HASH_IDLELEG, -Mathf.Clamp(animator.GetFloat(HASH_IDLELEG), -1, 1));
            }
            else
            {
                animator.SetFloat(HASH_MOVELEG, 1);
                animator.SetFloat(HASH_IDLELEG, Mathf.Clamp(animator.GetFloat(HASH_IDLELEG), -1, 1));
            }
        }
        Quaternion rotation = Quaternion.LookRotation(PlayerConst.rTargetDirection, Vector3.up);
        // At 1000 degrees per second, a 180-degree turn takes about 0.18 s.
        Const.player.transform.rotation = Quaternion.RotateTowards(Const.player.transform.rotation,
            rotation, Time.deltaTime * mTurnSpeed);

        // timing grows only while input is held, so the End branch stays possible as long as the
        // total held time is at most 0.2 s.
        if (Const.playerGlobalVariableAgent.GetInputDirection().magnitude >= 0.5f && animator.GetInteger(HASH_PLAYERSTATE) == 1)
        {
            timing += Time.deltaTime;
            if (timing > 0.2f)
            {
                animator.SetTrigger(HASH_STOP);
                mHasEnd = true;
            }
        }
        else if (timing <= 0.2f && stateInfo.normalizedTime >= 0.8f && animator.GetInteger(HASH_PLAYERSTATE) == 1)
        {
            animator.SetTrigger(HASH_END);
            mHasEnd = true;
        }
    }
}
