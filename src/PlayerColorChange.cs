/*
 * Drives the _DitherDistance value on the first material of each body part through
 * SetGameObjectDitherDistance. Normally it eases that value at 2 units per second toward
 * HideDitherDis while the camera is within MaxDistance of BossTracker, and back toward
 * ShowDitherDis beyond it. InvincibleReveal starts a blink that every 0.2 s alternates between
 * half the current value and the full value; easing is suspended during half phases. When the
 * blink time runs out, mDitherSwitch is chosen again from the current distance.
 */
using UnityEngine;

/// <summary>
/// 玩家模型短暂无敌提示脚本
/// </summary>
public class PlayerColorChange : MonoBehaviour
{

    [SerializeField]
    Renderer[] BodyPart;

    [SerializeField]
    SetGameObjectDitherDistance RYLUtil;

    //boss的碰撞器追踪挂载点，因剑不在boss的碰撞器追踪点上，故不要用剑追踪挂载
    [SerializeField]
    Transform BossTracker;

    //设定最大可渐变距离
    [SerializeField]
    float MaxDistance = 1.5f;

    //剑气漂浮效果的距离
    [SerializeField]
    float ShowDitherDis = 2;
    [SerializeField]
    float HideDitherDis = 1;
    //渐变时的距离
    float ditherDis = 2;

    //渐变暂停
    bool mChangeStop;

    //渐变暂停计时
    float mChangeCounting;

    //渐变持续时间
    float mChangeTime;

    bool mBeginChange;

    /// <summary>
    /// 0 lets the near branch ease toward HideDitherDis; reaching it sets 1, which lets the far
    /// branch ease back until reaching ShowDitherDis resets it to 0.
    /// </summary>
    int mDitherSwitch;
    float mCurUpLimit;

    // Update is called once per frame
    void Update()
	{
        if (mBeginChange)
        {
            mChangeCounting += Time.deltaTime;
            if (mChangeCounting >= mCurUpLimit)
            {
                // The next toggle time steps by 0.2 s, so a 1 s reveal toggles at about 0.2, 0.4,
                // 0.6, 0.8 and 1.0 s, starting with the half phase.
                mCurUpLimit += 0.2f;
                if (!mChangeStop)
                {
                    mChangeStop = true;
                    for (int i = 0; i < BodyPart.Length; i++)
                    {
                        RYLUtil.RefreshDitherDistance(BodyPart[i], 0, (ditherDis / 2));
                    }
                }
                else if (mChangeStop)
                {
                    mChangeStop = false;
                    for (int i = 0; i < BodyPart.Length; i++)
                    {
                        RYLUtil.RefreshDitherDistance(BodyPart[i], 0, ditherDis);
                    }
                }

            }

            //末阶段取消闪烁
            if(mChangeCounting >= mChangeTime)
            {
                mChangeStop = false;
                mBeginChange = false;

                float dis = Vector3.Distance(Const.playerGlobalVariableAgent.PlayerCamera.position, BossTracker.position);
                if (dis < MaxDistance)
                {
                    mDitherSwitch = 0;
                }
                else if (dis >= MaxDistance)
                {
                    mDitherSwitch = 1;
                }
            }
        }
        // During a half phase nothing else writes the materials, so the blink value is kept.
        if (mChangeStop)
        {
            return;
        }

        float distance = Vector3.Distance(Const.playerGlobalVariableAgent.PlayerCamera.position, BossTracker.position);
        if (distance < MaxDistance && mDitherSwitch == 0 && ditherDis > HideDitherDis)
        {
            // At 2 units per second, easing from 2 down to 1 takes 0.5 s.
            ditherDis = Mathf.MoveTowards(ditherDis, HideDitherDis, Time.deltaTime * 2);
            if(ditherDis <= HideDitherDis)
            {
                ditherDis = HideDitherDis;
                mDitherSwitch = 1;
            }
            for (int i = 0; i < BodyPart.Length; i++)
            {
                RYLUtil.RefreshDitherDistance(BodyPart[i], 0, ditherDis);
            }
        }
        else if (distance >= MaxDistance)
        {
            if (mDitherSwitch == 1 || ditherDis < ShowDitherDis)
            {
                ditherDis = Mathf.MoveTowards(ditherDis, ShowDitherDis, Time.deltaTime * 2);
                if(ditherDis >= ShowDitherDis)
                {
                    ditherDis = ShowDitherDis;
                    mDitherSwitch = 0;
                }
                for (int i = 0; i < BodyPart.Length; i++)
                {
                    RYLUtil.RefreshDitherDistance(BodyPart[i], 0, ditherDis);
                }
            }
        }
    }

    /// <summary>
    /// 无敌玩家模型可视化启动函数
    /// </summary>
    /// <param name="time">总持续时间</param>
    public void InvincibleReveal(float time)
    {
        mChangeTime = time;
        mCurUpLimit = 0.2f;
        mChangeCounting = 0.0f;
        mBeginChange = true;
    }

}
