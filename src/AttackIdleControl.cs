/*
 * Counts OnStateUpdate time from each state entry and sets PlayerState to 1 once WaitTime has
 * passed; the default of 3 s is about 180 updates at 60 fps.
 */
using UnityEngine;

public class AttackIdleControl : StateMachineBehaviour
{
    public float WaitTime = 3;//等待时间

    float mIdleTime;//累计时间
    bool mHasEnd;//防止等待后反复进入等待状态


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mIdleTime = 0;
        mHasEnd = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(mHasEnd)
        {
            return;
        }

        mIdleTime += Time.deltaTime;//累加等待
        if (mIdleTime >= WaitTime)//等待后结束
        {
            animator.SetInteger("PlayerState", 1);
            mHasEnd = true;
        }
    }
}
