/*
 * Plays a random stand-by animation after the player has stayed idle for ChangeTime seconds. Each
 * update adds to an idle timer, and when the timer reaches ChangeTime it starts a StandByAnimation
 * clip on the StandBy layer and sends one of two events. Leaving Idle or TurnInPlace, X button
 * input, or a left trigger above 0.5 ends the stand-by and restarts the timer. The stand-by also
 * ends when this state's clip reaches 95% while the layer is at full weight. The StandBy layer
 * weight then fades toward 1 or 0.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class StandByAnimationControl : StateMachineBehaviour {
    public float ChangeTime = 30;
    public int StandByNumber = 3;

    private readonly string NAME_IDLE = "Idle";
    private readonly string NAME_TURNINPLACE = "TurnInPlace";
    private readonly string NAME_STAND = "StandByAnimation";

    private float mStandByAnimationWeight;
    private float mEmptyTime;
    private bool mStandBy;

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // A value of -1 pauses the timer while a stand-by clip plays, until one of the reset
        // branches below sets it back to 0.
        if (mEmptyTime >= 0) {
            mEmptyTime += Time.deltaTime;
        }

        int standById;
        if (mEmptyTime >= ChangeTime) {
            mEmptyTime = -1;
            mStandBy = true;
            // The int overload of Random.Range excludes its upper bound, so with StandByNumber 3
            // the id is 1 or 2, and the clip played is "StandByAnimation1" or "StandByAnimation2".
            standById = Random.Range(1, StandByNumber);
            animator.Play(NAME_STAND + standById, (int)PlayerConst.PlayerLayer.StandBy, 0);
            if (standById == 1) {
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[33]);
            } else{
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[32]);
            }
        }

        // Because && binds tighter than ||, this resets when the base layer is in neither Idle nor
        // TurnInPlace, or when any one of the three inputs is active.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName(NAME_IDLE) &&
            !animator.GetCurrentAnimatorStateInfo(0).IsName(NAME_TURNINPLACE) ||
            Const.playerGlobalVariableAgent.InputXButtonIncessant ||
            Const.playerGlobalVariableAgent.InputXButtonDown ||
            Const.playerGlobalVariableAgent.InputLeftTrigger > 0.5f) {
            mStandBy = false;
            mEmptyTime = 0;
        } else if (animator.GetLayerWeight((int)PlayerConst.PlayerLayer.StandBy) == 1 &&
            stateInfo.normalizedTime >= 0.95f) {
            // Here the player is still idle, but the stand-by clip is treated as finished.
            mStandBy = false;
            mEmptyTime = 0;
        }

        if (mStandBy) {
            // At 5 per second a full fade takes 0.2 s; at 60 fps each frame moves the weight by
            // about 0.083.
            mStandByAnimationWeight += Time.deltaTime * 5;
            if (mStandByAnimationWeight > 1) {
                mStandByAnimationWeight = 1;
            }
        } else{
            mStandByAnimationWeight -= Time.deltaTime * 5;
            if (mStandByAnimationWeight < 0) {
                mStandByAnimationWeight = 0;
            }
        }

        // Written every update, so the fade in the branches above is what drives the StandBy
        // layer.
        animator.SetLayerWeight((int)PlayerConst.PlayerLayer.StandBy, mStandByAnimationWeight);
    }
}
