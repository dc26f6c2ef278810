/*
 * Runs a push interaction for a box whose physics body can be swapped and whose axes can be locked
 * on request. FixedUpdate acts only while IsActivate and PlayerConst.rInteracting hold.
 * NormalToPushing eases the player onto the shared target pose until PushBegin is half played,
 * then drops the body to 0.1 mass, starts the sound and shows BoxPusher. After that the player is
 * held on one local axis of the box, and an if/else chain ends the push on released input, jump,
 * fall or leaving the push animation. Exits restore RigidMass but leave constraints as the lock
 * methods set them. ExitPushBox performs the same exit on demand.
 */
using System;
using System.Collections;

using UnityEngine;

public class CaseBoxSpecial : MonoBehaviour, IInteractiveObject
{
    /// <summary>
    /// Restored by every exit. Nothing here applies it before the first push, so the body keeps its
    /// own mass until then.
    /// </summary>
    public float RigidMass = 30f;
    public AkEvent PushSound;
    public Rigidbody Rigid;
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
    private bool mPosAdjust;
    private bool mPushIdleAdjust;
    private bool mBeginRotate;
    private int mStartCount;
    private bool mHasBegin;
    private float mTimeCounting;
    [HideInInspector]
    public ArrayList array = new ArrayList();
    private Vector3 mLastLeftHandPos = Vector3.zero;

    private void Awake()
    {
    }

    private void OnEnable()
    {
    }

    // Use this for initialization
    private void Start()
    {
        array.Clear();
        // Taken in Start, so a ResetRigidbody call made before Start is overwritten by this line.
        RigidBody = GetComponent<Rigidbody>();
        mPushingToPushIdle = new AnimatorUtils.TransitionMatching(Const.playerGlobalVariableAgent.PlayerAnimator, TRANSITION_PUSHBOXPUSHIDLE, 0);
    }

    private void FixedUpdate()
    {
        if (IsActivate && PlayerConst.rInteracting)
        {
            NormalToPushing();
            if (mBeginRotate)
            {
                Const.player.transform.rotation = PlayerConst.rTargetRotation;
                // Sides 0 and 1 zero the player's local x. For example, (0.8, 0.1, -1.2) becomes
                // (0, 0.1, -1.2), holding the player on the box's centre line along z. Sides 2 and
                // 3 zero local z instead, and any other value leaves the position free.
                if (PlayerConst.rEnterSwitch == 0 || PlayerConst.rEnterSwitch == 1)
                {
                    Vector3 temp2 = transform.InverseTransformPoint(Const.player.transform.position);
                    Vector3 temp3 = new Vector3(0, temp2.y, temp2.z);
                    Vector3 temp4 = transform.TransformPoint(temp3);
                    Const.player.transform.position = temp4;
                }
                else if (PlayerConst.rEnterSwitch == 2 || PlayerConst.rEnterSwitch == 3)
                {
                    Vector3 temp2 = transform.InverseTransformPoint(Const.player.transform.position);
                    Vector3 temp3 = new Vector3(temp2.x, temp2.y, 0);
                    Vector3 temp4 = transform.TransformPoint(temp3);
                    Const.player.transform.position = temp4;
                }
            }
            if (mHasBegin)
            {
                mTimeCounting += Time.deltaTime;
                if (mTimeCounting >= 0.5f)
                {
                    // Reads RigidBody, so after ResetRigidbody the stall check follows the new
                    // body.
                    Vector3 temp = RigidBody.velocity;
                    if (temp.magnitude <= 0.005f)
                    {
                        Debug.Log("停止声音");
                        Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
                        mHasBegin = false;
                    }
                }
            }
            // The chain order is released input, jump, fall, then animation state. Steering is
            // ignored while the animator is mid-transition.
            if (!IsMovingForward() && !Const.playerGlobalVariableAgent.PlayerAnimator.IsInTransition(0))//没有移动方向键，退出
            {
                Debug.Log("Exit1");
                // Exits restore mass and clear both interaction flags. They change neither
                // constraints nor PlayerConst.rCurrentInteractive.
                RigidBody.mass = RigidMass;
                mBeginRotate = false;
                IsActivate = false;
                PlayerConst.rInteracting = false;
                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_END);
                Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
                Const.playerGlobalVariableAgent.BoxPusher.SetActive(false);
                Const.playerGlobalVariableAgent.BoxPusher.transform.localPosition = Vector3.zero + Vector3.up * 1f;
                Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
            }
            //跳跃
            else if (Const.playerGlobalVariableAgent.InputAButtonDown)
            {
                Debug.Log("Exit2");
                RigidBody.mass = RigidMass;
                Const.playerGlobalVariableAgent.setGroundIKEnable(false);
                Const.playerGlobalVariableAgent.setFrictionEnable(false);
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
                Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
                Const.playerGlobalVariableAgent.BoxPusher.SetActive(false);
                Const.playerGlobalVariableAgent.BoxPusher.transform.localPosition = Vector3.zero + Vector3.up * 1f;
                Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
            }
                //坠落
            else if (Const.playerGlobalVariableAgent.PlayerFallDownDetect())
            {
                Debug.Log("Exit3");
                RigidBody.mass = RigidMass;
                mBeginRotate = false;
                IsActivate = false;
                PlayerConst.rInteracting = false;
                // Writes PlayerState 4 and records the current height as the jump start.
                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 4);
                PlayerConst.rStartJumpPosY = Const.player.transform.position.y;
                PlayerConst.rSpeedClear = true;
                Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
                Const.playerGlobalVariableAgent.BoxPusher.SetActive(false);
                Const.playerGlobalVariableAgent.BoxPusher.transform.localPosition = Vector3.zero + Vector3.up * 1f;
                Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
            }
            else
            {
                // Fires End only when pushing is no longer detected but the animator still sits in
                // PushBox.
                if (!Const.playerGlobalVariableAgent.PlayerStateDetect.PushDetect())//不是在push动画状态下切动画，分两种，进入pushbegin动画后切动画，直接切动画
                {
                    AnimatorStateInfo stateInfo = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
                    if (stateInfo.IsName(NAME_PUSHBOX))
                    {
                        Debug.Log("Exit4");
                        RigidBody.mass = RigidMass;
                        mBeginRotate = false;
                        IsActivate = false;
                        PlayerConst.rInteracting = false;
                        Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_END);
                        Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
                        Const.playerGlobalVariableAgent.BoxPusher.SetActive(false);
                        Const.playerGlobalVariableAgent.BoxPusher.transform.localPosition = Vector3.zero + Vector3.up * 1f;
                        Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
                        return;
                    }
                }
                // Before confirmation mBeginRotate is false, so untagged approach states do not
                // end the push.
                if (!Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_PUSH) && mBeginRotate)
                {
                    Debug.Log("Exit5");
                    RigidBody.mass = RigidMass;
                    mBeginRotate = false;
                    IsActivate = false;
                    PlayerConst.rInteracting = false;
                    Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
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
        // A zero input gives an angle of 0, so the explicit zero check is what makes no input
        // count as not forward.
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
        // The first untagged step moves the player 30 × step of the way to the target, which is
        // 0.6 at a 0.02 s step.
        if (!stateInfo.IsTag(TAG_PUSH) && !mPosAdjust)
        {
            mPosAdjust = true;
            Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 30f);
            Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 30f);
        }
        else if (mPosAdjust)
        {
            // Then 20 × step per step, until PushBegin passes half its normalised time and the
            // player is snapped onto the target.
            Const.player.transform.position = Vector3.Lerp(Const.player.transform.position, PlayerConst.rTargetPosition, Time.deltaTime * 20f);
            Const.player.transform.rotation = Quaternion.Lerp(Const.player.transform.rotation, PlayerConst.rTargetRotation, Time.deltaTime * 20f);
            AnimatorStateInfo stateInfo_ = Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo_.IsName(NAME_PUSHBEGIN))
            {
                if (Const.playerGlobalVariableAgent.PlayerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
                {
                    Const.player.transform.rotation = PlayerConst.rTargetRotation;
                    Const.player.transform.position = PlayerConst.rTargetPosition;
                    mPosAdjust = false;
                    mBeginRotate = true;
                    RigidBody.mass = 0.1f;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(PushSound);
                    Const.playerGlobalVariableAgent.BoxPusher.SetActive(true);
                    Debug.Log("调整动作完成");
                    mHasBegin = true;
                    mTimeCounting = 0;
                }
            }
        }
    }

    //点击使箱子锁定轴方向
    public void LockPosX()
    {
        // Each lock method replaces the whole constraint set rather than adding to it. LockPosX
        // followed by LockPosZ leaves only Z position and X and Y rotation frozen. LockPosX leaves
        // rotation about X free.
        RigidBody.constraints = (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY| RigidbodyConstraints.FreezeRotationZ);
    }

    public void LockPosZ()
    {
        // Leaves rotation about Z free.
        RigidBody.constraints = (RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX| RigidbodyConstraints.FreezeRotationY);
    }

    public void LockRotation()
    {
        // Freezes every rotation axis and leaves all position axes free.
        RigidBody.constraints = (RigidbodyConstraints.FreezeRotation);
    }

    public void LockPosY()
    {
        // Freezes Y position and every rotation axis.
        RigidBody.constraints = (RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ);
    }

    public void LockNone()
    {
        RigidBody.constraints = RigidbodyConstraints.None;
    }

    public void ResetRigidbody(Rigidbody rigid)
    {
        // Later mass changes, stall checks and lock calls act on the new body. Its mass is not set
        // to RigidMass here.
        RigidBody = rigid;
    }

    public void ExitPushBox()
    {
        // Same steps as the released-input exit, usable outside FixedUpdate. It does not check
        // IsActivate first.
        RigidBody.mass = RigidMass;
        mBeginRotate = false;
        IsActivate = false;
        PlayerConst.rInteracting = false;
        Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_END);
        Const.playerGlobalVariableAgent.PlayerAnimator.ResetTrigger(HASH_SWITCH);
        Const.playerGlobalVariableAgent.BoxPusher.SetActive(false);
        Const.playerGlobalVariableAgent.BoxPusher.transform.localPosition = Vector3.zero + Vector3.up * 1f;
        Const.playerGlobalVariableAgent.RYL_Stop(PushSound);
    }

    #region 实现接口

    public InteractiveType getInteractiveType()
    {
        return InteractiveType.CaseBoxSpecial;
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
        return transform;
    }

    #endregion 实现接口
}
