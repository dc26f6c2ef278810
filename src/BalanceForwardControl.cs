/*
 * Runs a balancing walk state. On entry, TargetSet picks a target pose, and GoIntoBalance eases
 * the player onto it until the clip is 10% in. After that, CalculateSpeedAndAngle drifts a sway
 * angle toward a random side and lets stick input push it back. Each tick then checks, in order,
 * the angle limit, the agent's BalanceDetect and the A button, and the first one that fires ends
 * the state.
 */
using UnityEngine;

public class BalanceForwardControl : StateMachineBehaviour
{
    [Header("左右偏移速度")]
    public float OffsetSpeed;
    [Header("正常待机时间")]
    public float IdleTime;
    [Header("掉落角度")]
    public float MaxAngle;
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_DOWN = Animator.StringToHash("Down");
    private readonly int HASH_FORWARD = Animator.StringToHash("Forward");
    private readonly int HASH_TURNONMOVE = Animator.StringToHash("TurnOnMove");
    private readonly int HASH_BALANCESTATE = Animator.StringToHash("BalanceState");
    /// <summary>
    /// Drift side: 0 lowers downAngle and 1 raises it. It is random on entry and afterwards set by
    /// input.
    /// </summary>
    private int OffSetDirac;
    /// <summary>
    /// Phase: 0 while easing onto the target pose, 1 once balancing.
    /// </summary>
    private int TramsState;
    private float timeCount;
    private float downAngle;
    private Transform beginPos, endPos;
    private Vector3 rootTargetPosition;
    private Quaternion rootTargetRotation;
    private Vector4 mForwardVector4 = new Vector4(0.0f, 0.0f, 1.0f, 0.0f);
    private bool mHasEnd;
    /// <summary>
    /// Time.time of the last processed tick, so a second OnStateMove call in the same frame is
    /// skipped.
    /// </summary>
    private float mLastTime;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        mHasEnd = false;
        TramsState = 0;
        timeCount = 0;
        downAngle = 0;
        TargetSet(animator);

        // The int overload excludes the upper bound, so this yields 0 or 1.
        OffSetDirac = Random.Range(0, 2);
    }

    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (Time.time == mLastTime)
        {
            return;
        }
        mLastTime = Time.time;

        // Runs before the mHasEnd check, so it keeps going after an outcome has fired.
        Const.playerGlobalVariableAgent.PlayerTransforming(mForwardVector4);
        if (mHasEnd)
        {
            return;
        }
        GoIntoBalance(stateInfo);
        // No outcome checks run during phase 0, so the player cannot fall or jump while being
        // aligned.
        if (TramsState == 1)
        {
            CalculateSpeedAndAngle(animator);
            // Reaching MaxAngle wins over lost balance detection and over a jump on the same tick.
            if (Mathf.Abs(downAngle) >= MaxAngle) //独木桥从边上掉下
            {
                Debug.Log("从独木桥掉落");
                animator.SetTrigger(HASH_DOWN);
                mHasEnd = true;
            }
            else if (!Const.playerGlobalVariableAgent.PlayerStateDetect.BalanceDetect())
            {
                animator.SetInteger(HASH_PLAYERSTATE, 1);
                mHasEnd = true;
            }
            else if (Const.playerGlobalVariableAgent.InputAButtonDown)
            {
                JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.ForwardFree);
                animator.SetInteger(HASH_PLAYERSTATE, 6);
                mHasEnd = true;
            }
        }
    }

    /// <summary>
    /// Each phase-0 tick lerps position and rotation by Time.deltaTime * 15, which is about a
    /// quarter of the remaining gap at 60 fps. From 10% of the clip it snaps exactly onto the
    /// target and turns back on the IK and physics that BalanceState switched off.
    /// </summary>
    private void GoIntoBalance(AnimatorStateInfo stateInfo)
    {
        if (TramsState == 0)
        {
            Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, rootTargetPosition, Time.deltaTime * 15f);
            Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, rootTargetRotation, Time.deltaTime * 15f);
            if (stateInfo.normalizedTime >= 0.1f)
            {
                TramsState = 1;
                Const.player.transform.position = rootTargetPosition;
                Const.player.transform.rotation = rootTargetRotation;
                Const.playerGlobalVariableAgent.setGroundIKEnable(true);
                Const.playerGlobalVariableAgent.setFrictionEnable(true);
                Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
            }
        }
    }

    /// <summary>
    /// After IdleTime seconds, downAngle drifts toward the OffSetDirac side at OffsetSpeed times
    /// floor(|angle| / 10) + 1, so it speeds up as it grows; at 25 degrees the factor is 3. The
    /// drift is clamped at MaxAngle, which the caller's &gt;= check then treats as a fall.
    /// </summary>
    private void CalculateSpeedAndAngle(Animator animator)
    {
        timeCount += Time.deltaTime;
        if (timeCount >= IdleTime)
        {
            if (OffSetDirac == 0)
            {
                downAngle -= Time.deltaTime * OffsetSpeed * (Mathf.Floor(Mathf.Abs(downAngle / 10)) + 1);
                if (downAngle <= -MaxAngle)
                {
                    downAngle = -MaxAngle;
                }
            }
            else if (OffSetDirac == 1)
            {
                downAngle += Time.deltaTime * OffsetSpeed * (Mathf.Floor(Mathf.Abs(downAngle / 10)) + 1);
                if (downAngle >= MaxAngle)
                {
                    downAngle = MaxAngle;
                }
            }
        }

        if (Const.playerGlobalVariableAgent.GetInputDirection().magnitude >= 0.5f)
        {
            float mForwardAngle = Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection());
            // Within 60 degrees, Sign(90 - angle) is +1 and the normalized magnitude is 1, so
            // Forward is damped toward 1; wider input damps it toward 0.
            if (mForwardAngle <= 60)
            {
                animator.SetFloat(HASH_FORWARD, Const.playerGlobalVariableAgent.GetInputDirection().normalized.magnitude * Mathf.Sign(90 - mForwardAngle), 0.5f, Time.deltaTime);
            }
            else
            {
                animator.SetFloat(HASH_FORWARD, 0f, 0.5f, Time.deltaTime);
            }

            {
                float mRightAngle = Vector3.Angle(Const.player.transform.right, Const.playerGlobalVariableAgent.GetInputDirection());
                // Input toward the right side (angle under 90) raises downAngle and input toward
                // the left lowers it. The weight runs from 1 at 90 degrees to 2 fully sideways,
                // plus a flat 0.1. Here the floor is taken before the absolute value: at -5 the
                // factor is |Floor(-0.5)| + 1 = 2. There is no clamp here, so an overshoot is
                // caught by the MaxAngle check.
                downAngle += (Time.deltaTime * OffsetSpeed * (Mathf.Abs(Mathf.Floor(downAngle / 10)) + 1) + 0.1f) * Mathf.Sign(90 - mRightAngle) * (Mathf.Abs(90 - mRightAngle) / 90 + 1);

                // The drift side then follows whichever way the angle was last pushed.
                if (downAngle >= 0)
                {
                    OffSetDirac = 1;
                }
                else if (downAngle < 0)
                {
                    OffSetDirac = 0;
                }
            }
        }
        else
        {
            animator.SetFloat(HASH_FORWARD, 0f, 0.5f, Time.deltaTime);
        }
        animator.SetFloat(HASH_TURNONMOVE, downAngle, 0.5f, Time.deltaTime);
    }

    /// <summary>
    /// Takes the player's x and z at the hit point's height into the hit object's local space,
    /// zeroes local x to centre on its axis, and maps the point back to world space. The scale
    /// multiply and divide cancel for y and z; for example, local (0.4, 0, 2) becomes (0, 0, 2).
    /// BalanceState 1 also raises audio event 25, and any other value keeps the previous
    /// rootTargetPosition.
    /// </summary>
    private void TargetSet(Animator animator)
    {
        Vector3 mPosition;

        if (animator.GetInteger(HASH_BALANCESTATE) == 0)
        {
            Vector3 mSrcPosition = new Vector3(Const.player.transform.position.x, PlayerConst.Hit.point.y, Const.player.transform.position.z);
            mPosition = PlayerConst.Hit.transform.InverseTransformPoint(mSrcPosition);
            mPosition = new Vector3(mPosition.x * PlayerConst.Hit.transform.lossyScale.x, mPosition.y * PlayerConst.Hit.transform.lossyScale.y, mPosition.z * PlayerConst.Hit.transform.lossyScale.z);
            mPosition = new Vector3(0, mPosition.y, mPosition.z);
            mPosition = new Vector3(mPosition.x / PlayerConst.Hit.transform.lossyScale.x, mPosition.y / PlayerConst.Hit.transform.lossyScale.y, mPosition.z / PlayerConst.Hit.transform.lossyScale.z);
            rootTargetPosition = PlayerConst.Hit.transform.TransformPoint(mPosition);
        }
        else if (animator.GetInteger(HASH_BALANCESTATE) == 1)
        {
            Vector3 mSrcPosition = new Vector3(Const.player.transform.position.x, PlayerConst.Hit.point.y, Const.player.transform.position.z);
            mPosition = PlayerConst.Hit.transform.InverseTransformPoint(mSrcPosition);
            mPosition = new Vector3(mPosition.x * PlayerConst.Hit.transform.lossyScale.x, mPosition.y * PlayerConst.Hit.transform.lossyScale.y, mPosition.z * PlayerConst.Hit.transform.lossyScale.z);
            mPosition = new Vector3(0, mPosition.y, mPosition.z);
            mPosition = new Vector3(mPosition.x / PlayerConst.Hit.transform.lossyScale.x, mPosition.y / PlayerConst.Hit.transform.lossyScale.y, mPosition.z / PlayerConst.Hit.transform.lossyScale.z);
            rootTargetPosition = PlayerConst.Hit.transform.TransformPoint(mPosition);
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[25]);
        }

        // Faces along the hit object's forward flattened to the ground, or its reverse if that
        // points more than 90 degrees from the player's current facing.
        Vector3 mFinalDirection = Vector3.Scale(PlayerConst.Hit.transform.forward, new Vector3(1, 0, 1)).normalized;
        if (Vector3.Angle(Const.player.transform.forward, mFinalDirection) <= 90)
        {
            rootTargetRotation = Quaternion.LookRotation(mFinalDirection, Vector3.up);
        }
        else
        {
            rootTargetRotation = Quaternion.LookRotation(-mFinalDirection, Vector3.up);
        }
    }
}
