/*
 * Animator state behaviour for leaving archery. On entry it disables aim IK and picks up layer 5's
 * current weight. Once the clip is 80% through, it sets PlayerState to Idle, and after that each
 * handled step fades layer 5 at 30 per second. Exit forces the weight to 0, so it never lingers if
 * the fade did not finish.
 */
using UnityEngine;

public class ArcheryEnd : StateMachineBehaviour {
    private bool mHasEnd = false;
    private float mFootAnimationWeight = 0f;
    //Hash
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    float mLastTime = 0f;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(layerIndex != 0) {
            return;
        }
        if(Time.realtimeSinceStartup == mLastTime) {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        Const.playerGlobalVariableAgent.setAimIKEnable(false);
        mFootAnimationWeight = animator.GetLayerWeight(5);
        mHasEnd = false;
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(layerIndex != 0) {
            return;
        }
        if(Time.realtimeSinceStartup == mLastTime) {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        animator.SetLayerWeight(5, 0f);
    }
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(layerIndex != 0) {
            return;
        }
        if(Time.realtimeSinceStartup == mLastTime) {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        if(mHasEnd) {
            // The fade starts on the step after PlayerState is set; at 60 fps a weight of 1 drops
            // by about 0.5 per step.
            mFootAnimationWeight -= Time.deltaTime * 30f;
            if(mFootAnimationWeight < 0f) {
                mFootAnimationWeight = 0f;
            }
            animator.SetLayerWeight(5, mFootAnimationWeight);   //播放足部动画
            return;
        }
        //播放完毕切换到动画状态
        if(stateInfo.normalizedTime >= 0.8f) {
            animator.SetInteger(HASH_PLAYERSTATE, (int)PlayerAnimatorStateEnum.PlayerAnimatorState_Idle);
            mHasEnd = true;
        }
    }
}
