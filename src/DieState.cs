/*
 * Orients the player while dying. Entering the state machine writes PlayerState 5, picks a pose
 * from the hit direction and fires PlayDie. OnStateUpdate then swings the rotation to the chosen
 * heading. Exiting clears rPlayerHasDead. Only layer 0 callbacks do anything.
 */
using UnityEngine;

public class DieState : StateMachineBehaviour {
    public const int Stand = 0;

    private bool mLerpEnd;

    private float mLastTime;

    private Quaternion startRosition;
    private Quaternion endRosition;
    private float startTime;
    private readonly float speed = 1.0F;
    private float angleDelta;

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {
            return;
        }
        if (!mLerpEnd)
        {
            float distCovered = (Time.time - startTime) * speed;
            // With speed 1 the swing lasts 0.05 s: 0.025 s after entry gives 0.5, and Lerp clamps
            // anything past 1.
            float fracJourney = distCovered / 0.05f;
            Const.player.transform.rotation = Quaternion.Lerp(startRosition, endRosition, fracJourney);
            // Within a degree, the rotation is snapped to the target and the lerp stops for good.
            if (Quaternion.Angle(Const.player.transform.rotation, endRosition) < 1f)
            {
                mLerpEnd = true;
                Const.player.transform.rotation = endRosition;
            }
        }
        
       
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {
            return;
        }
        // The player is driven at most once per distinct Time.time value.
        if (Time.time == mLastTime)
        {
            return;
        }
        mLastTime = Time.time;
        Const.playerGlobalVariableAgent.PlayerTransforming();
    }

    override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Enter DieState");
        animator.SetInteger("PlayerState", 5);
        mLerpEnd = false;
        DieModeChoose(animator);
    }

    override public void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Exit DieState");
        PlayerConst.rPlayerHasDead = false;
    }

    private void DieModeChoose(Animator animator)
    {
        startTime = Time.time;
        // Only the hit's horizontal direction is a heading: a knock's lift would tilt the dying player.
        PlayerConst.rComeForward = Vector3.ProjectOnPlane(PlayerConst.rComeForward, Vector3.up);
        angleDelta = Vector3.Angle(Const.player.transform.forward, PlayerConst.rComeForward);
        // Either way the turn is at most 90 degrees. A hit 30 degrees off facing turns toward it
        // with DieState 1. One 150 degrees off turns to face its opposite, only 30 degrees away,
        // with DieState 2.
        if (angleDelta <= 90)
        {
            startRosition = Const.player.transform.rotation;
            endRosition = Quaternion.LookRotation(PlayerConst.rComeForward, Vector3.up);
            animator.SetInteger("DieState", 1);
        }
        else
        {
            startRosition = Const.player.transform.rotation;
            endRosition = Quaternion.LookRotation(-PlayerConst.rComeForward, Vector3.up);
            animator.SetInteger("DieState", 2);
        }
        animator.SetTrigger("PlayDie");
    }

}
