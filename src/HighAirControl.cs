/*
 * Times a long fall in the air and detects landing. Entry lays the capsule along Z with a 0.35
 * center and starts AkEventGather[38] unless the health FSM already has IsDead or IsFall;
 * HighGroundControl stops that event. While PlayerState stays 4, each move callback adds to
 * mFallTimer and checks the ground, and either outcome sets mHasEnd.
 */
using UnityEngine;

public class HighAirControl : StateMachineBehaviour {
    /// <summary>
    /// Seconds of airtime before the fall result is written; as a public field it can be changed in
    /// the inspector.
    /// </summary>
    public float DeadTime = 1f;

    private float mFallTimer;
    private bool mHasEnd;

    private readonly int HASH_MOVELEG        = Animator.StringToHash("MoveLeg");
    private readonly int HASH_IDLELEG        = Animator.StringToHash("IdleLeg");
    private readonly int HASH_TURNLEG        = Animator.StringToHash("TurnLeg");
    private readonly int HASH_ONGROUND       = Animator.StringToHash("OnGround");
    private readonly int HASH_PLAYERSTATE    = Animator.StringToHash("PlayerState");
    private readonly string BOOL_ISDEAD        = "IsDead";
    private readonly string BOOL_ISFALL        = "IsFall";
    private readonly string NAME_CURRENTBLOOD  = "curBlood";
    private readonly string NAME_FALLDOWNDROPBLOOD = "跌落掉血";

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        mFallTimer = 0;
        Const.playerGlobalVariableAgent.PlayerCapsule.direction = 2;
        Const.playerGlobalVariableAgent.PlayerCapsule.center = new Vector3(0, 0.35f, 0);
        if(!Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(BOOL_ISDEAD).Value
            &&!Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(BOOL_ISFALL).Value)
        Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[38]);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (mHasEnd || animator.GetInteger(HASH_PLAYERSTATE) != 4)
        {
            return;
        }
        mFallTimer += Time.deltaTime;
        // After DeadTime, blood at or below the FSM value named by NAME_FALLDOWNDROPBLOOD sets
        // IsDead, as with 20 against 30. Otherwise IsFall is set unless IsDead already is.
        if (mFallTimer >= DeadTime)
        {
            if(Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value
                <= Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_FALLDOWNDROPBLOOD).Value)
                Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(BOOL_ISDEAD).Value = true;
            else if (!Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(BOOL_ISDEAD).Value)
                Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool(BOOL_ISFALL).Value = true;
            mHasEnd = true;
        }
        // This check still runs in the call that just set the latch, so landing on that frame
        // still sets the leg parameters and OnGround.
        if (Const.playerGlobalVariableAgent.PlayerIsGroundDetect(0.03f))
        {
            Debug.Log("趴下着地");
            animator.SetFloat(HASH_MOVELEG, 1);
            animator.SetFloat(HASH_IDLELEG, -1);
            animator.SetFloat(HASH_TURNLEG, -1);
            animator.SetTrigger(HASH_ONGROUND);
            mHasEnd = true;
        }
    }
}
