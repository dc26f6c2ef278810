/*
 * Drives a player pushing a rigid box. It works only while IsActivate and PlayerConst.rInteracting
 * are both set. FixedUpdate first lets NormalToPushing ease the player onto the shared target pose
 * until PushBegin is half played. That step makes the box light, starts the push sound and shows
 * BoxPusher. From then on the player is pinned to one local axis of the box each step, and an
 * if/else chain ends the push on released input, jump, fall or leaving the push animation. Every
 * exit refreezes the box, restores its mass and clears the shared interaction state.
 */
using System;
using System.Collections;

using UnityEngine;

public class CaseBox : MonoBehaviour, IInteractiveObject
{
    /// <summary>
    /// Set by Awake and by every exit. NormalToPushing swaps it for 0.1 once the push is confirmed,
    /// so the box moves easily only during a push.
    /// </summary>
    public float RigidMass = 99999f;
    public AkEvent PushSound;
    /// <summary>
    /// Read only by the sound-stop velocity check. Mass and constraints are changed on RigidBody,
    /// which Awake takes from this object.
    /// </summary>
    public Rigidbody Rigid;
    public bool CanForwardMove = true;
    public bool CanBackMove = true;
    public bool CanLeftMove = true;
    public bool CanRightMove = true;
    public bool LockRotX = true;
    public bool LockRotY = true;
    public bool LockRotZ = true;//锁定变量
    private readonly string NAME_PUSHBOX = "PushBox";
    private readonly string NAME_PUSHBEGIN = "PushBegin";
    private readonly string TAG_PUSH = "Push";
    private readonly string TRANSITION_PUSHBOXPUSHIDLE = "PushBox -> PushIdle";
    private readonly int HASH_SWITCH = Animator.StringToHash("Switch");
    private readonly int HASH_END = Animator.StringToHash("End");
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    public bool IsFlowerpot;
    [HideInInspector]
    public bool IsActivate;
    public Transform[] PlayerPos;
    [HideInInspector]
    public Rigidbody RigidBody;
    private AnimatorUtils.TransitionMatching mPushingToPushIdle;
    /// <summary>
    /// True from the first adjustment step until PushBegin passes half its length. It selects the
    /// 20× follow rate.
    /// </summary>
    private bool mPosAdjust;
    private bool mPushIdleAdjust;
    private bool mBeginRotate;
    /// <summary>
    /// Together with mTimeCounting, lets the push sound run at least 0.5 s before a stalled box can
    /// stop it.
    /// </summary>
    private bool mHasBegin;
    private float mTimeCounting;
    private Vector3 mLastLeftHandPos = Vector3.zero;

    public bool LockPosX;

    public bool LockPosY;

    public bool LockPosZ;
    private ArrayList array = new ArrayList();

    private void Awake()
    {
        RigidBody = GetComponent<Rigidbody>();
        RigidBody.mass = RigidMass;
        mLastLeftHandPos = Vector3.zero;
        array.Clear();
    }

    private void OnEnable()
    {
    }

    // Use this for initialization
    private void Start()
    {
        // Built in Start, so Const.playerGlobalVariableAgent and its PlayerAnimator must exist by
        // the time this box starts.
        mPushingToPushIdle = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, TRANSITION_PUSHBOXPUSHIDLE, 0);
    }

    private void FixedUpdate()
    {
        if (IsActivate && PlayerConst.rInteracting)
        {
            // Once the push is confirmed and a Push-tagged state is playing, this call changes
            // nothing.
            NormalToPushing();
            if (mBeginRotate)
            {
                Const.player.transform.rotation = PlayerConst.rTargetRotation;
                // For side 0, the player's local x is zeroed and turned back into world space. For
                // example, local (0.8, 0.1, -1.2) becomes (0, 0.1, -1.2), keeping the player on
                // the box's centre line along z. Values other than 0 and 1 leave the position
                // free.
                if (PlayerConst.rEnterSwitch == 0)//从左侧
                {
                    Vector3 temp2 = transform.InverseTransformPoint(Const.player.transform.position);
                    Vector3 temp3 = new Vector3(0, temp2.y, temp2.z);
                    Vector3 temp4 = transform.TransformPoint(temp3);
                    Const.player.transform.position = temp4;
                }
                else if (PlayerConst.rEnterSwitch == 1)
                {
                    Vector3 temp2 = transform.InverseTransformPoint(Const.player.transform.position);
                    Vector3 temp3 = new Vector3(temp2.x, temp2.y, 0);
                    Vector3 temp4 = transform.TransformPoint(temp3);
                    Const.player.transform.position = temp4;
                }
            }
            if (mHasBegin)
            {
                // Inside FixedUpdate, Time.deltaTime is the fixed step. Speed is not checked until
                // 0.5 s of push time has passed.
                mTimeCounting += Time.deltaTime;
                if (mTimeCounting >= 0.5f)
                {
                    Vector3 temp = Rigid.velocity;
                    // At or under 0.005 the box counts as stalled. The sound stops once, and only
                    // the next confirmed push restarts it.
                    if (temp.magnitude <= 0.005f)
                    {
                        Debug.Log("停止声音");
                        Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
                        mHasBegin = false;
                    }
                }
            }
            // Exits are tested in this order: released or sideways input, jump, fall, then
            // animation state. Input is ignored while the animator is mid-transition, so steering
            // away during a blend cannot end the push.
            if (!IsMovingForward() && !Const.playerGlobalVariableAgent.PlayerAnimator.IsInTransition(0))//没有移动方向键，退出
            {
                Debug.Log("Exit1");
                // Each exit refreezes the box at RigidMass, clears the shared PlayerConst
                // interaction state, and hides BoxPusher, putting it back one unit above its
                // parent.
                RigidBody.constraints = RigidbodyConstraints.FreezeAll;
                RigidBody.mass = RigidMass;
                mBeginRotate = false;
                IsActivate = false;
                PlayerConst.rInteracting = false;
                PlayerConst.rCurrentInteractive = null;
                // Only this path and Exit4 fire End. The jump and fall paths write PlayerState
                // instead, and Exit5 fires neither.
                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_END);
                Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
                mLastLeftHandPos = Vector3.zero;
                Const.playerGlobalVariableAgent.BoxPusher.SetActive(false);
                Const.playerGlobalVariableAgent.BoxPusher.transform.localPosition = Vector3.zero + Vector3.up * 1f;
                Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
            }
            //跳跃
            else if (Const.playerGlobalVariableAgent.InputAButtonDown)
            {
                Debug.Log("Exit2");
                RigidBody.constraints = RigidbodyConstraints.FreezeAll;
                RigidBody.mass = RigidMass;
                Const.playerGlobalVariableAgent.setGroundIKEnable(false);
                Const.playerGlobalVariableAgent.setFrictionEnable(false);
                // Writes PlayerState 6. It picks a forward jump when any direction is held and an
                // in-place jump otherwise.
                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 6);
                if (Const.playerGlobalVariableAgent.GetInputDirection() != Vector3.zero)
                {
                    JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.ForwardFree);
                }
                else
                {
                    JumpState.JumpMessage.useWithCanInterrupt(JumpState.JumpType.InPlace);
                }
                mBeginRotate = false;
                IsActivate = false;
                PlayerConst.rInteracting = false;
                PlayerConst.rCurrentInteractive = null;
                Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
                mLastLeftHandPos = Vector3.zero;
                Const.playerGlobalVariableAgent.BoxPusher.SetActive(false);
                Const.playerGlobalVariableAgent.BoxPusher.transform.localPosition = Vector3.zero + Vector3.up * 1f;
                Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
            }
            else
            {
                //坠落
                if ((Const.playerGlobalVariableAgent.PlayerStateDetect.FallDownDetect()
                    && (PlayerConst.HitDistance.distance - 1f) >= Const.playerGlobalVariableAgent.FallDownHeight)
                    || PlayerConst.rPlayerHasDead)//额外条件判断脚底射线此处边长为1（降低灵敏度）
                {
                    // Reached when the fall test passed. That test needs the fall detector plus a
                    // ground ray that, less one unit, reaches FallDownHeight, or else a dead
                    // player. For example, with FallDownHeight 2, a hit distance of 2.5 gives 1.5
                    // and the push continues, while 3.2 gives 2.2 and qualifies. The exit then
                    // also needs no spider lock and a vertical speed below -0.001.
                    if (!Const.playerGlobalVariableAgent.BeSpiderLock)//主角不会被蜘蛛网锁住
                    {
                        Vector3 temp = Const.playerGlobalVariableAgent.PlayerRigidbody.velocity;
                        if (temp.y < -0.001f)
                        {
                            Debug.Log("Exit3");
                            RigidBody.constraints = RigidbodyConstraints.FreezeAll;
                            RigidBody.mass = RigidMass;
                            mBeginRotate = false;
                            IsActivate = false;
                            PlayerConst.rInteracting = false;
                            PlayerConst.rCurrentInteractive = null;
                            // Stores the current height as the jump start. The return skips the
                            // animation checks for this step.
                            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 4);
                            PlayerConst.rStartJumpPosY = Const.player.transform.position.y;
                            PlayerConst.rSpeedClear = true;
                            Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
                            mLastLeftHandPos = Vector3.zero;
                            Const.playerGlobalVariableAgent.BoxPusher.SetActive(false);
                            Const.playerGlobalVariableAgent.BoxPusher.transform.localPosition = Vector3.zero + Vector3.up * 1f;
                            Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
                            return;
                        }
                    }
                }
                // When the push detector no longer reports pushing but the animator is still in
                // PushBox, End is fired to leave it. In any other state nothing happens here.
                if (!Const.playerGlobalVariableAgent.PlayerStateDetect.PushDetect())//不是在push动画状态下切动画，分两种，进入pushbegin动画后切动画，直接切动画
                {
                    AnimatorStateInfo stateInfo = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
                    if (stateInfo.IsName(NAME_PUSHBOX))
                    {
                        Debug.Log("Exit4");
                        RigidBody.constraints = RigidbodyConstraints.FreezeAll;
                        RigidBody.mass = RigidMass;
                        mBeginRotate = false;
                        IsActivate = false;
                        PlayerConst.rInteracting = false;
                        PlayerConst.rCurrentInteractive = null;
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_END);
                        Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
                        mLastLeftHandPos = Vector3.zero;
                        Const.playerGlobalVariableAgent.BoxPusher.SetActive(false);
                        Const.playerGlobalVariableAgent.BoxPusher.transform.localPosition = Vector3.zero + Vector3.up * 1f;
                        Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
                        return;
                    }
                }
                // Before confirmation mBeginRotate is false, so the approach can play untagged
                // states without ending the push.
                if (!Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_PUSH) && mBeginRotate)
                {
                    Debug.Log("Exit5");
                    RigidBody.constraints = RigidbodyConstraints.FreezeAll;
                    RigidBody.mass = RigidMass;
                    mBeginRotate = false;
                    IsActivate = false;
                    PlayerConst.rInteracting = false;
                    PlayerConst.rCurrentInteractive = null;
                    Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
                    mLastLeftHandPos = Vector3.zero;
                    Const.playerGlobalVariableAgent.BoxPusher.SetActive(false);
                    Const.playerGlobalVariableAgent.BoxPusher.transform.localPosition = Vector3.zero + Vector3.up * 1f;
                    Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
                }
            }
        }
    }

    //判断输入方向和当前朝向
    private bool IsMovingForward()//输入方向和当前朝向误差小于60度认定是向前
    {
        // Vector3.Angle gives 0 for a zero vector, so the second test is what makes no input count
        // as not forward. For example, input 45° off facing gives true, and 90° gives false.
        if (Vector3.Angle(Const.player.transform.forward, Const.playerGlobalVariableAgent.GetInputDirection()) <= 60
            && Const.playerGlobalVariableAgent.GetInputDirection() != Vector3.zero)
        {
            return true;
        }
        return false;
    }

    private void PushingToPushIdleAdjust()
    {
    }

    private void NormalToPushing()
    {
        AnimatorStateInfo stateInfo = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
        // The first untagged step marks the adjustment as started. It moves the player 30 × step
        // of the way to the target, which is 0.6 at a 0.02 s step; Lerp clamps the factor at 1.
        if (!stateInfo.IsTag(TAG_PUSH) && !mPosAdjust)
        {
            mPosAdjust = true;
            Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 30f);
            Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 30f);
        }
        else if (mPosAdjust)
        {
            // Later steps close 20 × step of the remaining gap until PushBegin passes half its
            // normalised time. The player is then snapped exactly onto the target.
            Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 20f);
            Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 20f);
            AnimatorStateInfo stateInfo_ = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo_.IsName(NAME_PUSHBEGIN))
            {
                if (Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
                {
                    Debug.Log("调整动作完成");
                    Const.player.transform.rotation = PlayerConst.rTargetRotation;
                    Const.player.transform.position = PlayerConst.rTargetPosition;
                    mPosAdjust = false;
                    mBeginRotate = true;
                    // Confirmation: the box drops to 0.1 mass, the sound starts, BoxPusher is
                    // shown and the 0.5 s stall timer restarts.
                    RigidBody.mass = 0.1f;
                    array.Clear();
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(PushSound);
                    Const.playerGlobalVariableAgent.BoxPusher.SetActive(true);
                    mHasBegin = true;
                    mTimeCounting = 0;
                }
            }
        }
    }

    #region 实现接口

    public InteractiveType getInteractiveType()
    {
        return InteractiveType.CaseBox;
    }

    public bool isReceivingInput()
    {
        return true;
    }

    public void act(UnityEngine.Object sender)
    {
        
    }

    public Transform getPlayerPos()
    {
        // Returns the box's own transform, not an entry of PlayerPos.
        return transform;
    }

    #endregion 实现接口
}
