/*
 * Controls the archery sub-state machine on the player animator. Entering it sets PlayerState 13,
 * hides the sword and points the AimIK target along the camera. Each layer-0 OnStateMove then
 * turns the player toward the camera, moves them slowly on the left stick, and checks for falling
 * or landing on a slope to abort the shot. Both abort paths run the same teardown: the bow
 * animation is reset, aim IK is turned off, the bow is hidden, any arrow held in ArrowFSM is
 * handed back to its pool, and the weight of layer 5 is zeroed. Leaving the sub-state machine
 * shows the sword again if the player has one.
 */
using UnityEngine;
using RootMotion.FinalIK;
using Rewired;

public class ArcheryState : StateMachineBehaviour
{
    //常数
    readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    readonly int HASH_EMPTY = Animator.StringToHash("Empty");
    readonly int HASH_SLIDE = Animator.StringToHash("Slide");
    readonly int HASH_SLOPEANGLE = Animator.StringToHash("SlopeAngle");
    readonly int HASH_MOVELEG = Animator.StringToHash("MoveLeg");//动画待机移动参数
    readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");//动画待机状态参数
    readonly int HASH_ISROTATING = Animator.StringToHash("IsRotating");

    //public变量
    public LayerMask ArrowLayer;

    //私有变量
    private bool mHasEnd;//是否已经设置箭出现
    /// <summary>
    /// Compared with Time.realtimeSinceStartup so that a second OnStateMove at the identical
    /// real-time reading does nothing.
    /// </summary>
    private float mLastTime;//防止回上个状态又重复过一次



    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (layerIndex != 0)//防止动作层
        {
            return;
        }

        if (Time.realtimeSinceStartup == mLastTime)
        {
            return;
        }
        mLastTime = Time.realtimeSinceStartup;

        // mHasEnd is cleared only in OnStateMachineEnter, so after an abort all control is skipped
        // until the sub-state machine is entered again.
        if (mHasEnd)
        {
            return;
        }

        ArcheryPlayerControl(animator);


        //判定下落
        if (Const.playerGlobalVariableAgent.PlayerFallDownDetect())//腰射如果下落打断
        {
            mHasEnd = true;

            // Moves PlayerState off 13, which ArcheryIng reads to decide whether to spawn the next
            // arrow.
            animator.SetInteger(HASH_PLAYERSTATE, 4);//下落马上打断

            Debug.Log("弓箭消失");
            PlayerConst.rIsArcheryState = false;//退出射箭状态
            Const.playerGlobalVariableAgent.BowAnimator.Play(HASH_EMPTY, 0, 0);//让弓射箭动画下落可以直接中断
            Const.playerGlobalVariableAgent.setAimIKEnable(false);//关闭瞄准IK

            Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(false);

            if (PlayerGlobalVariableAgent.ArrowFSM != null)//隐藏存储光箭为空
            {
                // The held arrow goes back to the same pool it was taken from. The static
                // reference is then cleared so a later draw spawns a fresh one.
                Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastDestroy(PlayerGlobalVariableAgent.ArrowFSM.gameObject);
                PlayerGlobalVariableAgent.ArrowFSM = null;//断开引用，弓箭引用
            }

            animator.SetLayerWeight(5, 0);
        }
        else if (Const.playerGlobalVariableAgent.PlayerStateDetect.SlopeDetect())//腰射如果下落万一射中斜坡需要打断进入跌落下滑
        {
            Debug.Log("落到斜坡");

            // This branch drives the agent's PlayerAnimator, while the fall branch uses the
            // animator passed in.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
            // Maps the angle between the hit normal and up into SlopeAngle as (angle-40)/40-0.06:
            // 40° gives -0.06, 60° gives 0.44 and 80° gives 0.94.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat(HASH_SLOPEANGLE, ((Vector3.Angle(PlayerConst.Hit.normal, Vector3.up) - 40) / 40) - 0.06f);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetBool(HASH_SLIDE, true);

            mHasEnd = true;

            Debug.Log("弓箭消失");
            PlayerConst.rIsArcheryState = false;//退出射箭状态
            Const.playerGlobalVariableAgent.BowAnimator.Play(HASH_EMPTY, 0, 0);//让弓射箭动画下落可以直接中断
            Const.playerGlobalVariableAgent.setAimIKEnable(false);//关闭瞄准IK

            Const.playerGlobalVariableAgent.PlayerBow.gameObject.SetActive(false);

            if (PlayerGlobalVariableAgent.ArrowFSM != null)//隐藏存储光箭为空
            {
                Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastDestroy(PlayerGlobalVariableAgent.ArrowFSM.gameObject);
                PlayerGlobalVariableAgent.ArrowFSM = null;//断开引用，弓箭引用
            }

            animator.SetLayerWeight(5, 0);
        }

    }

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Enter ArcheryState");

        animator.SetInteger(HASH_PLAYERSTATE, 13);
        animator.SetFloat(HASH_MOVELEG, 1);


        Const.playerGlobalVariableAgent.SwordAppear(true, 0);

        PlayerConst.rSpeedClear = true;//移动速度归零

        // Reset here rather than in a state callback, so the abort flag lasts across every state
        // of the sub-state machine.
        mHasEnd = false;

        Const.playerGlobalVariableAgent.setFrictionEnable(true);//启用手动阻尼
        //隐藏武器
        if (Const.playerGlobalVariableAgent.HasSword)
        {
            Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(false);
        }

        if (animator.GetInteger(HASH_PLAYERSTATE) == 13)
        {
            // AimIK瞄准开启
            Const.playerGlobalVariableAgent.setAimIKEnable(true);
            Const.playerGlobalVariableAgent.AimIK.solver.IKPosition = Const.playerGlobalVariableAgent.PlayerCamera.position + Const.playerGlobalVariableAgent.PlayerCamera.forward * 100;
        }

    }


    public override void OnStateMachineExit(Animator animator, int stateMachinePathHash)
    {
        Debug.Log("Exit ArcheryState");
        //打开武器
        if (Const.playerGlobalVariableAgent.HasSword)
        {
            Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(true);
        }
    }

    private void ArcheryPlayerControl(Animator animator)
    {
        //插值角色到相机
        Quaternion CameraRotation;
        // Flattening the camera forward onto the ground plane keeps the player upright while
        // turning to the camera heading.
        Vector3 playerForward = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerCamera.forward, new Vector3(1, 0, 1));
        CameraRotation = Quaternion.LookRotation(playerForward.normalized, Vector3.up);
        // The lerp factor is deltaTime*15. At 60 fps that is about 0.25, so each frame closes
        // roughly a quarter of the remaining angle.
        Quaternion playerRotation = Quaternion.Lerp(Const.player.transform.rotation, CameraRotation, Time.deltaTime * 15);
        Const.player.transform.rotation = playerRotation;


        //瞄准朝向位置控制
        Vector3 AimDriver = Const.playerGlobalVariableAgent.PlayerCamera.position + Const.playerGlobalVariableAgent.PlayerCamera.forward * 100;
        // Recomputed on every call so the aim point, 100 units along the camera forward, follows
        // the camera.
        Const.playerGlobalVariableAgent.AimIK.solver.IKPosition = AimDriver;

        //移动控制
        float LeftStickX = Const.playerGlobalVariableAgent.InputLeftStickX;//左摇杆水平输入值
        float LeftStickY = Const.playerGlobalVariableAgent.InputLeftStickY;//左摇杆垂直输入值

        // Stick axes are tested in the order right, left, forward, back with a 0.5 threshold, so
        // only one direction applies: a stick at (0.6, 0.8) moves right only. Each branch sets the
        // horizontal speed to 0.9 and keeps the current vertical velocity, so gravity still acts.
        if (LeftStickX >= 0.5f)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.right * 0.9f + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
        }
        else if (LeftStickX <= -0.5f)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = -Const.player.transform.right * 0.9f + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;

        }
        else if (LeftStickY >= 0.5f)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.forward * 0.9f + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
        }
        else if (LeftStickY <= -0.5f)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = -Const.player.transform.forward * 0.9f + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;

        }
        else
        {
            // With both axes under the threshold, the horizontal velocity is cleared and only the
            // vertical part remains.
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
        }

        {//转向角的右摇杆输入值
            float RightStickX = Const.playerGlobalVariableAgent.InputRightStickX;//右摇杆水平输入值
            // Any non-zero right stick value, however small, sets IsRotating.
            if (RightStickX != 0)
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
