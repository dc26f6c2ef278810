/*
 * Drives a sky boss's idle behaviour as a per-frame state machine. It raises the boss to UpPoint
 * or lowers it to DownPoint depending on an inDeadZone flag read from one PlayMaker FSM. When an
 * inRange flag from another FSM is false, it turns the parent on the horizontal plane toward the
 * player. Each state change fires an Animator trigger. HTransition and Dizzy do nothing in Update,
 * so the boss leaves them only when a public To method is called. mTargetDirection and
 * mCurrentDirect carry the chosen turn from SkyVIdle into SkyHIdle and SkyMove.
 */
using UnityEngine;

public class BossSkyIdleControl : MonoBehaviour
{
    /******************大天空Boss待机处逻辑******************/
    [SerializeField]
    private Transform UpPoint;
    [SerializeField]
    private Transform DownPoint;

    //动画
    [SerializeField]
    private Animator BossAnimator;

    /**********相关系统**********/
    [SerializeField]
    private PlayMakerFSM RangeDetectFSM;
    [SerializeField]
    private PlayMakerFSM DeadZoneFSM;

    /// <summary>
    /// In the code, VTransition and the DeadZone/SkyVIdle pair move the boss between the two
    /// points, while HTransition, SkyHIdle and SkyMove handle turning the parent.
    /// </summary>
    enum BossState
    {
        HTransition,
        VTransition,
        SkyVIdle,
        SkyHIdle,
        SkyMove,
        DeadZone,
        Dizzy,
    }

    /**********当前状态**********/
    private BossState mBossState;

    /// <summary>
    /// Horizontal vector from the parent to the player, captured in SkyVIdle and refreshed in
    /// SkyMove; SkyHIdle reads a zero value as a finished turn.
    /// </summary>
    private Vector3 mTargetDirection;
    /// <summary>
    /// Side chosen in SkyVIdle (1 right, 0 left); SkyMove uses it to tell when the player has
    /// crossed to the other side of the forward axis.
    /// </summary>
    private int mCurrentDirect;
    /// <summary>
    /// Scaling by this drops the Y component, so the direction, cross-product and angle checks
    /// ignore height.
    /// </summary>
    private readonly Vector3 mHDirect = new Vector3(1, 0, 1);

    private void Start()
    {
        // Update never leaves HTransition by itself, so the boss waits here until a To method is
        // called.
        mBossState = BossState.HTransition;
    }


    // Update is called once per frame
    void Update()
    {
        switch (mBossState)
        {
            case BossState.HTransition:
                {
                    break;
                }
            case BossState.VTransition:
                {
                    //在垂直转换中，先检查是否进入死区
                    if (DeadZoneFSM.FsmVariables.GetFsmBool("inDeadZone").Value)
                    {
                        //如果进入死区就下降
                        Vector3 newPos = Vector3.MoveTowards(transform.position, DownPoint.position, Time.deltaTime * 5);
                        // MoveTowards caps each step at 5 units per second and never overshoots
                        // the target.
                        transform.position = newPos;

                        // The 0.1 threshold followed by a snap keeps float drift from blocking the
                        // state change; DeadZone then waits for the flag to clear.
                        if (Vector3.Distance(transform.position, DownPoint.position) < 0.1f)
                        {
                            transform.position = DownPoint.position;
                            BossAnimator.SetTrigger("end");
                            mBossState = BossState.DeadZone;
                        }
                    }
                    else
                    {
                        //上升并设置动画
                        Vector3 newPos = Vector3.MoveTowards(transform.position, UpPoint.position, Time.deltaTime * 5);
                        transform.position = newPos;

                        // Reaching UpPoint ends the rise and hands control to SkyVIdle.
                        if (Vector3.Distance(transform.position, UpPoint.position) < 0.1f)
                        {
                            transform.position = UpPoint.position;
                            BossAnimator.SetTrigger("end");
                            mBossState = BossState.SkyVIdle;
                        }
                    }


                    break;
                }
            case BossState.SkyVIdle:
                {
                    //检查是否进死区
                    if (DeadZoneFSM.FsmVariables.GetFsmBool("inDeadZone").Value)
                    {
                        // Entering the dead zone from idle sends the boss back into VTransition,
                        // which now lowers it to DownPoint.
                        BossAnimator.SetTrigger("down");
                        mBossState = BossState.VTransition;
                    }else if(!RangeDetectFSM.FsmVariables.GetFsmBool("inRange").Value)
                    {
                        //如果没有死区就开始追玩家
                        if(Vector3.Cross(Vector3.Scale(Const.player.transform.position - transform.parent.position, mHDirect), Vector3.Scale(transform.parent.forward, mHDirect)).y<=0)
                        {
                            // The y of Cross(toPlayer, forward) is toPlayer.z*forward.x -
                            // toPlayer.x*forward.z. With forward (0,0,1) and the player at (1,0,0)
                            // relative to the parent, it is -1, so a player on the right gives y
                            // <= 0 and the right trigger. A player straight ahead or behind gives
                            // 0 and also counts as right.
                            BossAnimator.SetTrigger("right");
                            mCurrentDirect = 1;       //右为1
                        }
                        else
                        {
                            BossAnimator.SetTrigger("left");
                            mCurrentDirect = 0;       //左为0
                        }
                        // Only the horizontal offset is kept, and the boss then waits in
                        // HTransition until a To method switches it on.
                        mTargetDirection = Vector3.Scale(Const.player.transform.position - transform.parent.position, mHDirect);
                        mBossState = BossState.HTransition;
                    }



                    break;
                }
            case BossState.SkyHIdle:
                {
                    //检查是否追到
                    if (!RangeDetectFSM.FsmVariables.GetFsmBool("inRange").Value)
                    {
                        // A zero target means SkyMove already stopped, so the boss ends here
                        // instead of turning again.
                        if(mTargetDirection != Vector3.zero)
                        {
                            BossAnimator.SetTrigger("go");
                            mBossState = BossState.SkyMove;
                        }
                        else
                        {
                            BossAnimator.SetTrigger("end");
                            mBossState = BossState.HTransition;
                        }
                    }
                    else
                    {
                        // The player is already in range, so the turn sequence ends without
                        // moving.
                        BossAnimator.SetTrigger("end");

                        mBossState = BossState.HTransition;
                    }
                    break;
                }
            case BossState.SkyMove:
                {
                    //设定目标方向
                    Quaternion newRotation = Quaternion.RotateTowards(transform.parent.rotation, Quaternion.LookRotation(mTargetDirection), Time.deltaTime * 13f);
                    // Only the parent rotates, by at most 13 degrees per second; the boss keeps
                    // its local position.
                    transform.parent.rotation = newRotation;

                    // The target is re-aimed only once the parent faces it within 1 degree, so a
                    // moving player is followed in steps rather than continuously.
                    if (Vector3.Angle(transform.parent.forward, mTargetDirection) < 1f)
                    {
                        // Reaching range stops the turn and clears the target, which SkyHIdle then
                        // reads as finished.
                        if (RangeDetectFSM.FsmVariables.GetFsmBool("inRange").Value)
                        {
                            BossAnimator.SetTrigger("stop");
                            mTargetDirection = Vector3.zero;
                            mBossState = BossState.HTransition;
                        }
                        else
                        {
                            Vector3 tempCross = Vector3.Cross(Vector3.Scale(Const.player.transform.position - transform.parent.position, mHDirect), Vector3.Scale(transform.parent.forward, mHDirect));
                            // When turning left (0), the turn stops once the player lies on the
                            // right (y <= 0), meaning the boss has turned past them; otherwise the
                            // target is updated and the turn goes on. Direction 1 is the mirror
                            // case.
                            if(mCurrentDirect==0)
                            {
                                if (tempCross.y <= 0)
                                {
                                    BossAnimator.SetTrigger("stop");
                                    mTargetDirection = Vector3.zero;
                                    mBossState = BossState.HTransition;
                                }
                                else
                                {
                                    mTargetDirection = Vector3.Scale(Const.player.transform.position - transform.parent.position, mHDirect);
                                }

                            }
                            else if(mCurrentDirect == 1)
                            {
                                if(tempCross.y<=0)
                                {
                                    mTargetDirection = Vector3.Scale(Const.player.transform.position - transform.parent.position, mHDirect) ;
                                }
                                else
                                {
                                    BossAnimator.SetTrigger("stop");
                                    mTargetDirection = Vector3.zero;
                                    mBossState = BossState.HTransition;
                                }
                            }
                            

                        }
                    }

                    break;
                }
            case BossState.DeadZone:
                {
                    // Leaving the dead zone fires up and returns to VTransition, which now raises
                    // the boss to UpPoint.
                    if(!DeadZoneFSM.FsmVariables.GetFsmBool("inDeadZone").Value)
                    {
                        BossAnimator.SetTrigger("up");
                        mBossState = BossState.VTransition;
                    }
                    break;
                }
            case BossState.Dizzy:
                {
                    // Dizzy has no per-frame logic, and only a To method call ends it.
                    break;
                }
        }

    }

    //动画中可调用的switch
    public void ToSkyVIdle()
    {
        // Each To method only sets the state and neither fires a trigger nor resets
        // mTargetDirection, so switching straight to SkyMove uses whatever target was left by
        // SkyVIdle.
        mBossState = BossState.SkyVIdle;
    }

    public void ToSkyHIdle()
    {
        mBossState = BossState.SkyHIdle;
    }
    public void ToSkyMove()
    {
        mBossState = BossState.SkyMove;
    }

    public void ToHTransition()
    {
        mBossState = BossState.HTransition;
    }
    public void ToDizzy()
    {
        mBossState = BossState.Dizzy;
    }
}
