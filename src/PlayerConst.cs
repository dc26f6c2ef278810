/*
 * Static state shared by the player scripts: raycast hits, the current transition condition,
 * interaction targets, movement and jump vectors, input and state flags, arm blend weights and
 * camera offsets. Every member is static, so all scripts read and write the same values, and each
 * value stays until some script assigns it again. The class also holds helpers that act on the
 * global player agent. They destroy fastened swords, test whether an object or one of its
 * ancestors is a boss, lock a special object and read the death flag from the health state
 * machine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
public partial class PlayerConst
{
    /// <summary>
    /// NAME_SWORDDETECT, NAME_BOMBSWORD and EVENT_DESTRUCT are the child name, state machine name
    /// and event that ClearAllSword uses.
    /// </summary>
    private static readonly string NAME_SWORDDETECT = "SwordDetect";
    private static readonly string NAME_BOMBSWORD = "爆炸光剑";
    private static readonly string EVENT_DESTRUCT = "Destruct";
    #region 射线相关
    // 普通运动的碰撞信息
    public static RaycastHit Hit;

    // 记录距离信息
    public static RaycastHit HitDistance;

    // 目标位置
    public static Transform rTargetGameObject; 

    /// <summary>
    /// 碰撞器 脚本中基本接触调用 OntriggerEnter 或者 OnContorEnter  回合结束后清理
    /// </summary>
    public static Collider HitCollider;

    // 射线类型
    public enum TransCondition
    {
        /// <summary>
        /// None (0) is the value CurrentTrans starts with.
        /// </summary>
        None = 0,
        EdgeDownToClimb =1,
        FallDownToClimb =2,
        AnyStateToSwim = 3,
        AnyStateToFallDown = 4
    }

    // 当前Transition条件
    public static TransCondition CurrentTrans=TransCondition.None;
    #endregion

    #region 交互相关
    // 碰到交互物体检查物体
    public static IInteractiveObject InteractiveObject;

    public static bool rCanStickFront;

    public static bool rCanStickDown;

    public static float rDistanceOffset;

    public static GameObject rCurrentInteractive=null;

    public static ClimbableObject rCurrentClimbableObject = null;

    public static GameObject rStickFrontGameObject;

    public static GameObject rStickDownGameObject;

    #endregion

    // 跳跃最终终点与跳跃起始点之间的增益值 已跳跃的重点 +
    public static Vector3 rJumpPosition = Vector3.zero;

    // 这个是当时最原始的位置
    public static Vector3 rInitPosition = Vector3.zero;

    // 角色朝向
    public static Vector3 rComeForward=Vector3.zero;

    // 角色向什么方向移动
    public static Vector3 rTargetDirection = Vector3.zero;

    // 目标位置
    public static Vector3 rTargetPosition = Vector3.zero;

    public static Quaternion rTargetRotation=Quaternion.identity;

    // 开始计时器？ 这是个全局函数 表记录当前时间
    public static float rGlobalTimeing = 100f;

    // 设定初始化的时候 Player Y 值
    public static float rStartJumpPosY = 0f;

    // 设定距离上平台的高度
    public static float rTargetDisV = 0f;

    // 设置时间计数器
    public static float rTimeCounting = 0f;

    // 切换不同动画的开关 根据不同情况进行截取不同动画
    public static int rEnterSwitch = 0;

    // 关闭用户输入交互
    public static bool rDisableInput=false;

    // 关闭玩家复活移动
    public static bool rPlayerRelive = false;

    /// <summary>
    /// 玩家是否处于死亡状态
    /// </summary>
    public static bool rPlayerHasDead = false;

    /// <summary>
    /// 关闭玩家交互控制
    /// </summary>
    public static bool rInteracting=false;
    
    // 关闭玩家储物盒
    public static bool rStoring = false;

    // 传送门的开关 是否可以
    public static bool rCanTransform = true;

    // 本次循环地面检测
    public static bool rHasOnGround = true;

    // 传送时候有特定条件  
    public static bool rHasTriggerCondition = false;

    /// <summary>
    /// 下半身不播放动画在
    /// </summary>
    public static bool rCullingAnimatorLayerOne = false;

    // 水下终止速度清楚开关 
    public static bool rSpeedClear=false;

    /// <summary>
    /// 自动索敌状态
    /// </summary>
    public static bool rCanBeHit = false;

    /// <summary>
    /// 是否处于弓箭射击状态
    /// </summary>
    public static bool rIsArcheryState = false;

    /// <summary>
    /// 相机锁定 朝向调整 加入时间间隔
    /// </summary>
    public static readonly float rAnimationSpf = 0.016666668f; 

    /// <summary>
    /// 射击状态手臂混合权重
    /// </summary>
    public static float rRaiseHandAnimationWeight = 0.0f;

    /// <summary>
    /// 手臂混合权重
    /// </summary>
    public static float rSwordHandAnimationWeight = 0.0f;

    /// <summary>
    /// 快速过度
    /// </summary>
    public static float rSwordHandAnimationWeightFast = 0.0f;

    /// <summary>
    /// 角色摄像机转动方向偏移量
    /// </summary>
    public static readonly float CCDF=25;

    /// <summary>
    /// 狙击状态转动方向偏移量
    /// </summary>
    public static readonly float CCSF = 50;

    /// <summary>
    /// 游标卡尺
    /// </summary>
    public class CapsuleHeight
    {
        public static readonly float Normal = 1.6f;
        public static readonly float Squat = 1f;
    }

    /// <summary>
    /// 可攀爬物体的基本数据
    /// </summary>
    public static ClimbableObjectMessage climbableObjectMessage = new ClimbableObjectMessage();

    #region 绘制射线
    /// <summary>
    /// Shared list of endpoint pairs; each LineDrawPoints only pairs a start object with an end
    /// object.
    /// </summary>
    public static List<LineDrawPoints> LinePointArray=new List<LineDrawPoints>();

    public class LineDrawPoints
    {
        public GameObject LineStartPoint;

        public GameObject LineEndPoint;

        public LineDrawPoints(GameObject LineStartPoint,GameObject LineEndPoint)
        {
            this.LineStartPoint = LineStartPoint;

            this.LineEndPoint = LineEndPoint;
        }
    }
    
    /// <summary>
    /// 销毁光剑
    /// </summary>
    public static void ClearAllSword()
    {
        // Walks every entry of the player's fastened-sword list and skips null entries and swords
        // whose SwordLineDetect reports CanBeDelete as false. No entries are removed from the
        // list.
        for (int i = 0; i < Const.playerGlobalVariableAgent.FastenSwordGather.Count; i++)
        {
            if(Const.playerGlobalVariableAgent.FastenSwordGather[i] != null && Const.playerGlobalVariableAgent.FastenSwordGather[i].GetComponent<SwordLineDetect>().CanBeDelete)
            {
                // Finds the NAME_SWORDDETECT child of the sword's parent, then that child's
                // NAME_BOMBSWORD state machine, and sends EVENT_DESTRUCT to it.
                var fsm = Const.playerGlobalVariableAgent.FastenSwordGather[i].transform.parent.Find(NAME_SWORDDETECT).gameObject.FindFSM(NAME_BOMBSWORD);
                fsm.SendEvent(EVENT_DESTRUCT);
            }
        }
    }

    /// <summary>
    /// Walks up the hierarchy from the given object. It returns true at the first object whose
    /// ObjectIdentity type is one of the eight listed boss types, and false once it passes the
    /// scene root. Example: a hit on a child with no ObjectIdentity, under an object typed Spider,
    /// returns true on the second call.
    /// </summary>
    public static bool IsArcheryBoss(GameObject boss)
    {
        if(boss.transform.GetComponent<ObjectIdentity>() != null)
        {
            // The comparisons are between Type objects, so only the exact types match and
            // subclasses do not.
            if(boss.transform.GetComponent<ObjectIdentity>().type == typeof(ObjectIdentity.Boss.Spider) ||
                boss.transform.GetComponent<ObjectIdentity>().type == typeof(ObjectIdentity.Boss.Warrior) ||
                boss.transform.GetComponent<ObjectIdentity>().type == typeof(ObjectIdentity.Boss.Lizard) ||
                boss.transform.GetComponent<ObjectIdentity>().type == typeof(ObjectIdentity.Boss.Fo) ||
                boss.transform.GetComponent<ObjectIdentity>().type == typeof(ObjectIdentity.Boss.Flower) ||
                boss.transform.GetComponent<ObjectIdentity>().type == typeof(ObjectIdentity.Boss.Dragon) ||
                boss.transform.GetComponent<ObjectIdentity>().type == typeof(ObjectIdentity.Boss.Double) ||
                boss.transform.GetComponent<ObjectIdentity>().type == typeof(ObjectIdentity.Boss.Dark))
            {
                // The logged name can belong to an ancestor rather than to the object first passed
                // in.
                Debug.Log("射中物体========="+boss.name);
                return true;
            }
        }
        // The recursion depth equals the number of ancestors.
        if(boss.transform.parent != null)
        {
            return IsArcheryBoss(boss.transform.parent.gameObject);
        }
        return false;
    }
    #endregion

    #region 特殊物体使用
    /// <summary>
    /// When set through LockSpecialObject, rTestObject is non-null only while rTest is true.
    /// </summary>
    public static bool rTest = false;
    public static GameObject rTestObject = null;
    /// <summary>
    /// 锁定特效物体操作
    /// </summary>
    /// <param name="rTest"></param>
    /// <param name="rTestObject"></param>
    public static void LockSpecialObject(bool rTest,GameObject rTestObject=null)
    {
        // The parameters share the fields' names, so the fields are written through PlayerConst.
        // When rTest is false, the stored object is cleared whatever object was passed.
        PlayerConst.rTest = rTest;
        if (rTest)
        {
            PlayerConst.rTestObject = rTestObject;
        }
        else
            PlayerConst.rTestObject = null;
    }
    #endregion

    /// <summary>
    /// 查看玩家死亡状态
    /// </summary>
    /// <returns></returns>
    public static bool GetPlayerDeadState()
        {
        // Reads the IsDead bool from the health state machine on each call; it does not read
        // rPlayerHasDead.
        return Const.playerGlobalVariableAgent.PlayerHealthFSM.FsmVariables.GetFsmBool("IsDead").Value;
    }

    public static bool rCanInteractive = false;

    public static bool rIsCouchState = false;

    /// <summary>
    /// 立即苏醒计划
    /// </summary>
    public static void SleepserHit()
    {
        // Only raises rCanBeHit; nothing in this method lowers it again.
        PlayerConst.rCanBeHit = true;
    }
}
