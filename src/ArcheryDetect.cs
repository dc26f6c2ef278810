/*
 * Animator state behaviour that waits for the player to loose the arrow once the draw has played
 * halfway. Releasing the left trigger fires with the IdleLeftAttack variant, and pressing X while
 * still holding fires the RunRightAttack variant. Releasing before halfway, with too little energy
 * or with no arrow spawned, cancels archery and returns the arrow to its pool. Firing sets the
 * Archery trigger and the attack variant on both the player and bow animators, then writes a
 * target object and a birth point into the arrow's FSM variables. As in the other archery states,
 * only base-layer callbacks with a new realtime stamp are handled, and mHasEnd makes the decision
 * once per entry.
 */
using UnityEngine;

public class ArcheryDetect : StateMachineBehaviour
{
    /// <summary>
    /// Mask for the aiming raycast; trigger colliders are ignored by that cast.
    /// </summary>
    public LayerMask ArrowLayer;

    private bool mHasEnd = false;
    //名称
    private readonly string NAME_CURRENTENERGY = "当前能量";
    private readonly string NAME_MUBIAODIAN = "目标点";
    private readonly string NAME_AIMPOINT = "AimPoint";
    private readonly string NAME_BORNPOINT = "BornPoint";
    private readonly string TAG_ARCHERYLOOP = "ArcheryLoop";
    private readonly string NAME_EMPTY = "Empty";
    //Hash
    private readonly int HASH_ARCHERY = Animator.StringToHash("Archery");
    private readonly int HASH_BOWDRAW = Animator.StringToHash("BowDraw");
    private readonly int HASH_BOWLOOSEN = Animator.StringToHash("BowLoosen");
    private readonly int HASH_END = Animator.StringToHash("End");            //使用弓箭后，射箭状态AnyState主动进入射箭结束状态ArcheyEnd，ArcheryEnd状态又进入PlayerAnimatorStatetIdle
    private readonly int HASH_ISROTATING = Animator.StringToHash("IsRotating");
    private readonly int HASH_ATTACKSTATE = Animator.StringToHash("AttackState");   //动画状态
    float mLastTime = 0f;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {
            return;
        }
        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        // Re-arms the fire/cancel decision on each entry.
        mHasEnd = false;
    }
    override public void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)
        {
            return;
        }
        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;
        if (mHasEnd)
        {
            return;
        }
        // The release branch also requires that layer 0 is not blending, so a release during a
        // transition does not cancel; the state keeps waiting until the transition ends.
        if (Const.playerGlobalVariableAgent.InputLeftTrigger < 0.5f
            && !animator.IsInTransition(0))
        {
            // All three conditions are checked together: a release before 0.5, an energy shortfall
            // or a missing arrow all take the cancel branch instead of firing.
            if (stateInfo.normalizedTime >= 0.5f //攻击动画已播放到一半且无状态插值且消耗足够且弓箭不为空
            && Const.playerGlobalVariableAgent.EnergyVesselFSM.FsmVariables.GetFsmInt(NAME_CURRENTENERGY).Value >= Const.playerGlobalVariableAgent.ArrowConsume
            && PlayerGlobalVariableAgent.ArrowFSM != null)
            {
                //开弓
                animator.SetTrigger(HASH_ARCHERY);
                animator.SetInteger(HASH_ATTACKSTATE, (int)PlayerAnimatorArcheryStateEnum.PlayerAnimatorArcheryState_IdleLeftAttack);
                Const.playerGlobalVariableAgent.BowAnimator.SetTrigger(HASH_BOWDRAW);
                Const.playerGlobalVariableAgent.BowAnimator.SetInteger(HASH_ATTACKSTATE, (int)PlayerAnimatorArcheryStateEnum.PlayerAnimatorArcheryState_IdleLeftAttack);
                // A camera lock-on target is used directly, and the arrow's birth point is
                // wherever it currently sits.
                if (Const.playerGlobalVariableAgent.ThirdPersonCamera.aimTarget != null)
                {
                    PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmGameObject(NAME_MUBIAODIAN).Value = Const.playerGlobalVariableAgent.ThirdPersonCamera.aimTarget;
                    PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmVector3(NAME_BORNPOINT).Value =PlayerGlobalVariableAgent.ArrowFSM.gameObject.transform.position;
                }
                else
                {
                    RaycastHit tmpInfo;
                    // Without a lock-on, the ray starts ahead of the camera by the
                    // camera-to-player distance, so it begins near the player's depth and objects
                    // between the camera and the player are not hit. Example: a camera 4 units
                    // behind the player gives a start point 4 units along the camera's forward.
                    float tmpPlayerToCameraDistance = Vector3.Distance(Const.playerGlobalVariableAgent.PlayerCamera.position, Const.player.transform.position);
                    Vector3 tmpBornPoint = Const.playerGlobalVariableAgent.PlayerCamera.position + Const.playerGlobalVariableAgent.PlayerCamera.forward * tmpPlayerToCameraDistance;
                    // The ray is 200 units long and uses the ArrowLayer mask; on a hit, a new
                    // object named NAME_AIMPOINT marks the hit point as the target.
                    if (Physics.Raycast(tmpBornPoint, Const.playerGlobalVariableAgent.PlayerCamera.forward, out tmpInfo, 200, (int)ArrowLayer, QueryTriggerInteraction.Ignore))
                    {
                        GameObject tmpGameObject = new GameObject(NAME_AIMPOINT);
                        tmpGameObject.transform.position = tmpInfo.point;
                        PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmGameObject(NAME_MUBIAODIAN).Value = tmpGameObject;
                        PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmVector3(NAME_BORNPOINT).Value = tmpBornPoint;
                    }
                    else
                    {
                        // On a miss, the fallback target is 200 units from the camera itself, not
                        // from the ray start. With the 4-unit example it lies 196 units past the
                        // start point.
                        Vector3 tmpAimPoint = Const.playerGlobalVariableAgent.PlayerCamera.position + Const.playerGlobalVariableAgent.PlayerCamera.forward * 200;
                        GameObject tmpGameObject = new GameObject(NAME_AIMPOINT);
                        tmpGameObject.transform.position = tmpAimPoint;
                        PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmGameObject(NAME_MUBIAODIAN).Value = tmpGameObject;
                        PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmVector3(NAME_BORNPOINT).Value = tmpBornPoint;
                    }
                }
                // Latching here stops later steps of this state from firing again or cancelling.
                mHasEnd = true;
                //停止充能声音
                Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerAudioEnum.PlayerAudioEnum_ArrowPullOut]);
            }
            else
            {
                // This teardown mirrors ArcheryBegin's cancel path, so a change to one should be
                // matched in the other.
                Debug.Log("弓箭消失");
                PlayerConst.rIsArcheryState = false;    //退出射箭状态
                Const.playerGlobalVariableAgent.setAimIKEnable(false);  //射箭IK禁用
                Const.playerGlobalVariableAgent.BowAnimator.Play(NAME_EMPTY, 0, 0f);    //弓动画回到空闲
                Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(false);  //禁用弓
                if (PlayerGlobalVariableAgent.ArrowFSM != null)  //如果已经创建箭头则删除
                {
                    Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastDestroy(PlayerGlobalVariableAgent.ArrowFSM.gameObject);
                    PlayerGlobalVariableAgent.ArrowFSM = null;
                }
                animator.SetTrigger(HASH_END);
                mHasEnd = true;
                //停止充能声音
                Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerAudioEnum.PlayerAudioEnum_ArrowPullOut]);
            }
        }
        else if (stateInfo.normalizedTime >= 0.5f //攻击动画已播放到一半且能量足够且弓箭不为空
                    && Const.playerGlobalVariableAgent.InputXButtonDown 
                    && Const.playerGlobalVariableAgent.EnergyVesselFSM.FsmVariables.GetFsmInt(NAME_CURRENTENERGY).Value >= Const.playerGlobalVariableAgent.ArrowConsume
                    && PlayerGlobalVariableAgent.ArrowFSM != null)
        {
            //开弓
            animator.SetTrigger(HASH_ARCHERY);
            // Reached while the trigger is still held or layer 0 is in transition. X must be
            // pressed on this exact step. There is no cancel path here, so failing conditions
            // leave the state waiting. Firing matches the release branch but uses the
            // RunRightAttack variant on both animators.
            animator.SetInteger(HASH_ATTACKSTATE, (int)PlayerAnimatorArcheryStateEnum.PlayerAnimatorArcheryState_RunRightAttack);
            Const.playerGlobalVariableAgent.BowAnimator.SetTrigger(HASH_BOWDRAW);
            Const.playerGlobalVariableAgent.BowAnimator.SetInteger(HASH_ATTACKSTATE, (int)PlayerAnimatorArcheryStateEnum.PlayerAnimatorArcheryState_RunRightAttack);
            if (Const.playerGlobalVariableAgent.ThirdPersonCamera.aimTarget != null)
            {
                PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmGameObject(NAME_MUBIAODIAN).Value = Const.playerGlobalVariableAgent.ThirdPersonCamera.aimTarget;
                PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmVector3(NAME_BORNPOINT).Value = PlayerGlobalVariableAgent.ArrowFSM.gameObject.transform.position;
            }
            else
            {
                RaycastHit tmpInfo;
                float tmpPlayerToCameraDistance = Vector3.Distance(Const.playerGlobalVariableAgent.PlayerCamera.position, Const.player.transform.position);
                // The aim-point construction is the same as in the release branch, including the
                // 200-unit fallback measured from the camera.
                Vector3 tmpBornPoint = Const.playerGlobalVariableAgent.PlayerCamera.position + Const.playerGlobalVariableAgent.PlayerCamera.forward * tmpPlayerToCameraDistance;
                if (Physics.Raycast(tmpBornPoint, Const.playerGlobalVariableAgent.PlayerCamera.forward, out tmpInfo, 200, (int)ArrowLayer, QueryTriggerInteraction.Ignore))
                {
                    GameObject tmpGameObject = new GameObject(NAME_AIMPOINT);
                    tmpGameObject.transform.position = tmpInfo.point;
                    PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmGameObject(NAME_MUBIAODIAN).Value = tmpGameObject;
                    PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmVector3(NAME_BORNPOINT).Value = tmpBornPoint;
                }
                else
                {
                    Vector3 tmpAimPoint = Const.playerGlobalVariableAgent.PlayerCamera.position + Const.playerGlobalVariableAgent.PlayerCamera.forward * 200;
                    GameObject tmpGameObject = new GameObject(NAME_AIMPOINT);
                    tmpGameObject.transform.position = tmpAimPoint;
                    PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmGameObject(NAME_MUBIAODIAN).Value = tmpGameObject;
                    PlayerGlobalVariableAgent.ArrowFSM.FsmVariables.GetFsmVector3(NAME_BORNPOINT).Value = tmpBornPoint;
                }
            }
            mHasEnd = true;
            //停止充能声音
            Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[(int)PlayerAudioEnum.PlayerAudioEnum_ArrowPullOut]);
        }
    }

    /// <summary>
    /// Turns the player toward the camera's horizontal heading, points aim IK along the camera, and
    /// drives strafing from the left stick.
    /// </summary>
    private void ArcheryPlayerControl(Animator animator)
    {
        Quaternion tmpQuaternion;
        // Scaling by (1,0,1) drops the camera's pitch so the player only yaws. Lerp by
        // deltaTime*10 covers about a sixth of the remaining turn per step at 60 fps.
        Vector3 tmpMe = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerCamera.forward, new Vector3(1, 0, 1));
        tmpQuaternion = Quaternion.LookRotation(tmpMe.normalized, Vector3.up);
        Quaternion tmpQ = Quaternion.Lerp(Const.player.transform.rotation, tmpQuaternion, Time.deltaTime * 10.0f);
        Const.player.transform.rotation = tmpQ;
        // Aim IK points 200 units along the camera's forward, the same distance used for the
        // fallback target.
        Vector3 tmpAimPointInWorld = Const.playerGlobalVariableAgent.PlayerCamera.position + Const.playerGlobalVariableAgent.PlayerCamera.forward * 200;
        Const.playerGlobalVariableAgent.AimIK.solver.IKPosition = tmpAimPointInWorld;
        float tmpInputLeftStickX = Const.playerGlobalVariableAgent.InputLeftStickX;
        float tmpInputLeftStickY = Const.playerGlobalVariableAgent.InputLeftStickY;
        {
            // Only stick deflections of at least 0.9 move the player, at unit speed. X is checked
            // before Y, so a diagonal past 0.9 on both axes strafes sideways. The y velocity is
            // kept in every branch, so only horizontal motion is replaced.
            if(tmpInputLeftStickX >= 0.9f)
            {
                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.right +
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
            }
            else if (tmpInputLeftStickX <= -0.9f)
            {
                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = -Const.player.transform.right +
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
            }
            else if (tmpInputLeftStickY >= 0.9f)
            {
                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.forward +
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
            }
            else if (tmpInputLeftStickY <= -0.9f)
            {
                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = -Const.player.transform.forward +
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
            }
            else
            {
                Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
            }
        }
        {
            float tmpInputRightStickX = Const.playerGlobalVariableAgent.InputRightStickX;
            // Any nonzero right-stick X enables turning; no dead zone is applied here.
            if (tmpInputRightStickX != 0)
            {
                animator.SetBool(HASH_ISROTATING, true);
            }
            else
            {
                animator.SetBool(HASH_ISROTATING, false);
            }
        }
    }
}
