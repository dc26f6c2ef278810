/*
 * Serves as the player's shared hub of scene references, tuning values and per-frame state, which
 * other scripts reach through the static Const.playerGlobalVariableAgent assigned in Awake. Awake
 * registers the agent and wires the climb state machine behaviours found on PlayerAnimator, and
 * Start raises the health cap and builds the jump methods. Each FixedUpdate samples controller
 * input into the public Input fields unless control is disabled. Each Update rebuilds the
 * stuck-sword line tree, picks the nearer boss aim point, prunes the sword list and derives
 * CanArchery and the sword-hand layer weights. The public Detect methods, setters and reset
 * helpers are called from elsewhere to query conditions and switch animator, physics and IK state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using PigeonCoopToolkit.Effects.Trails;
using RootMotion.FinalIK;
using AnimatorUtils;
using Footsteps;
using FastMatchingState;

/// <summary>
/// Awake stores transform.parent's game object as Const.player, so this component must sit on a
/// child of the player root. The root-motion helpers move that parent and use this child only for
/// local offsets.
/// </summary>
[System.Serializable]
public class PlayerGlobalVariableAgent : MonoBehaviour
{
    //光剑动画状态机
    [Header("光剑动画状态机")] public Animator SwordAnimator;

    /// <summary>
    /// Trail on the sword; SetFindWayPoint and PlayerBeLock both turn its Emit flag off.
    /// </summary>
    public SmoothTrail PlayerSwordSmoothTrail;

    /// <summary>
    /// When set, Update picks ClosedBoss each frame from the first two BossAimPoint entries, so
    /// that array then needs at least two elements.
    /// </summary>
    [Header("是否是在Boss战场景")]
    public bool IsBossScene;

    /// <summary>
    /// Minimum drop that PlayerFallDownDetect treats as a fall, measured as
    /// PlayerConst.HitDistance.distance minus 1. SetFallStateHeight can change it at runtime.
    /// </summary>
    [Header("跌落高度")]
    public float FallDownHeight;

    [Header("光剑预置体")]
    public GameObject SwordPrefab;
    /// <summary>
    /// Its pool receives the live arrow back in SetFindWayPoint and PlayerBeLock.
    /// </summary>
    [Header("弓箭预置体")]
    public GameObject ArrowPrefab;
    //弓箭预置体生成点
    [Header("弓箭出生点")]
    public Transform ArrowGeneratePoint;
    //脚刷
    [Header("人物脚底特效系统")]
    public CharacterFootsteps CharacterFootstep;
    //人物动画
    [Header("人物动画状态机")]
    public Animator PlayerAnimator;
    //弓箭动画
    [Header("弓箭动画状态机")]
    public Animator BowAnimator;
    //人物胶囊
    [Header("人物胶囊体")]
    public CapsuleCollider PlayerCapsule;
    //人物刚体
    [Header("人物刚体")]
    public Rigidbody PlayerRigidbody;
    //右手
    [Header("玩家右手")]
    public Transform RightHand;
    //左手
    [Header("玩家左手")]
    public Transform LeftHand;
    //光剑位置
    [Header("玩家光剑")]
    public Transform PlayerSword;
    //弓箭位置
    [Header("玩家弓箭")]
    public Transform PlayerBow;
    //瞄准点集合
    public Transform[] StickSwordPositions;
    //攻击开关
    public GameObject BoxPusher;
    //蓄力爆炸光圈
    [Header("蓄力爆炸光圈")]
    public GameObject StoreAttack;
    //聚箭特效
    [Header("聚箭特效")]
    public GameObject StoreArrow;
    //蓄力准备特效
    [Header("蓄力准备特效")]
    public GameObject StoreLight;

    //攻击球
    public GameObject ThumpAttackObject;
    //攻击球
    public GameObject TouchAttackObject;
    //spider展示model
    public CapsuleCollider ShowModel;
    //footsteps
    public GameObject Footsteps;
    //人物物理材质
    [Header("人物物理材质")]
    public PhysicMaterial[] PlayerMaterials;

    //敌人查询目标
    [Header("敌人查询目标")]
    public GameObject PlayerHeadCollider;
    //玩家周围插剑点
    [Header("玩家周围插剑点")]
    public List<Transform> StickPointGroup;
    //离玩家最近敌人
    [Header("离玩家最近敌人")]
    [HideInInspector] public SphereCollider ClosedEnemy;
    //离玩家最近可吸附物体
    [Header("离玩家最近可吸附物体")]
    [HideInInspector] public SphereCollider ClosedAdsorbObject;
    //离玩家最近Boss
    [Header("离玩家最近Boss")]
    [HideInInspector] public Transform ClosedBoss;
    //离玩家最近插剑点
    [Header("离玩家最近插剑点")]
    [HideInInspector] public Transform ClosedStickPoint;
    //玩家周围敌人
    [Header("玩家周围敌人")]
    public List<SphereCollider> EnemyGroup;
    //插剑数组
    [Header("插剑数组")]
    public List<GameObject> FastenSwordGather;
    //声音数组
    [Header("声音数组")]
    public AkEvent[] AkEventGather;
    //震动数组
    [Header("震动数组")]
    public GameObject[] VibratorGather;
    //LineRenderer数组
    [Header("LineRenderer数组")]
    public LineRendererDraw[] LineRenderers;

    //攀爬状态动作修正方向
    [Space(20)]
    public AnimationCurve ClimbEdgeMoveHCurve;
    /// <summary>
    /// Awake uses each climb curve only through its first and last key values. Their absolute
    /// difference becomes the matching state's HMax or VMax.
    /// </summary>
    public AnimationCurve ClimbCliffMoveHCurve;
    public AnimationCurve ClimbCirrusMoveHCurve;
    public AnimationCurve ClimbCirrusMoveVCurve;
    /// <summary>
    /// These three jump limits are passed in Start to calcInitialvelocity on both
    /// JumpFromGroundMethod and JumpDirectionFreeMethod.
    /// </summary>
    [Header("原地跳最大高度")]
    public float maxJumpInPlaceHeight = 1.2f;
    [Header("向前跳最大高度")]
    public float maxJumpForwardHeight = 1.2f;
    [Header("向前跳最大距离")]
    public float maxJumpForwardLength = 3.0f;
    //跌落判断距离
    [Header("跌落趴下高度")]
    public float FallProneHeight = 15.0f;
    //攀爬石头容错角度
    [Header("攀爬石条容错角度")]
    public float ClimbTolerateAngle = 90.0f;
    //生成一支光剑耗能
    [Header("生成一把光剑耗能")]
    public int SwordConsume = 5;
    //生成一支光箭耗能
    [Header("生成一支光箭耗能")]
    public int ArrowConsume = 5;
    /// <summary>
    /// AimIK is blended in by LateUpdate after setAimIKEnable(true). ArcheryPlayerControl points it
    /// 200 units along the camera's forward ray.
    /// </summary>
    [Header("空中瞄准用IK")]
    public AimIK AimIK;
    /// <summary>
    /// Driven by hand through GroundFBBIKUpdate, which sets its weight and then runs its solver.
    /// </summary>
    public GrounderFBBIK GroundFBBIK;
    /// <summary>
    /// Shared settings: Awake builds three separate checkers from this one data object, for the
    /// edge, cliff and cirrus states.
    /// </summary>
    public PhysicsCheckerData ClimbCheckerData;

    /// <summary>
    /// The fall and ground checks read PlayerConst.HitDistance right after calling this object's
    /// FallDownDetect.
    /// </summary>
    public PlayerStateDetect PlayerStateDetect;
    public PlayerColorChange PlayerColorChange;
    public PlayerSwordLineDetect PlayerSwordLineDetect;
    public StickSwordFrontDetect StickSwordFrontDetect;
    public StickSwordDownDetect StickSwordDownDetect;
    /// <summary>
    /// StickSwordDetect calls its raycast first and reads ClosedStickPoint right after it.
    /// </summary>
    public AdsorbStickSwordDetect AdsorbStickSwordDetect;
    public ArmShineControl ArmShineControl;

    /// <summary>
    /// The PlayMaker FSMs below keep health and energy in named variables that this class reads and
    /// writes by string. The NAME_ constants must therefore match the variable names in those FSMs
    /// exactly.
    /// </summary>
    [Space(20)]
    /// <summary>
    /// FSM
    /// </summary>
    public PlayMakerFSM EnergyVesselFSM;
    public PlayMakerFSM PlayerHealthFSM;
    public PlayMakerFSM PlayerReceiveFSM;
    /// <summary>
    /// Being static, this field is shared by every instance. SetArrow fills it from an arrow's FSM,
    /// and SetFindWayPoint and PlayerBeLock return that arrow to its pool and null the field.
    /// </summary>
    public static PlayMakerFSM ArrowFSM;

    /// <summary>
    /// Boss瞄准点
    /// </summary>
    [SerializeField]
    Transform[] BossAimPoint;

    /// <summary>
    /// Shake
    /// </summary>
    [HideInInspector]
    public ThirdPersonCamera ThirdPersonCamera;
    /// <summary>
    /// Set in Awake to Camera.main's transform. Awake then reads ThirdPersonCamera from its parent,
    /// so the camera is expected to sit under that rig.
    /// </summary>
    [HideInInspector]
    public Transform PlayerCamera;

    /// <summary>
    /// States
    /// </summary>
    [HideInInspector]
    public JumpState JumpState;
    /// <summary>
    /// The climb states are looked up by name on PlayerAnimator in Awake, and JumpState in Start,
    /// each through NamedAnimatorSMBFinder.
    /// </summary>
    [HideInInspector]
    public ClimbEdgeState ClimbEdgeState;
    [HideInInspector]
    public ClimbCliffState ClimbCliffState;
    [HideInInspector]
    public ClimbCirrusState ClimbCirrusState;
    [HideInInspector]
    public ClimbLadderState ClimbLadderState;
    [HideInInspector]
    public ClimbRattanState ClimbRattanState;

    /// <summary>
    /// 参数
    /// </summary>
    [HideInInspector]
    public Transform FindWayPoint;
    /// <summary>
    /// StickSwordDetect sets this to StickSwordPositions[0] for a front stick and to [1] otherwise.
    /// </summary>
    [HideInInspector]
    public Transform CurrentStickSwordPosition;
    /// <summary>
    /// GetInput sets this to 1.2 while the right bumper is held and to 1.0 otherwise.
    /// CompoundSprint switches between 3 and 1 in the same place.
    /// </summary>
    [HideInInspector]
    public float SprintSpeed = 1.0f;
    [HideInInspector]
    public float CompoundSprint = 1.0f;
    /// <summary>
    /// The Input fields are written only by GetInput and SetDisableControl. While control is
    /// disabled, GetInput does not run, so they keep the zeros SetDisableControl left.
    /// </summary>
    [HideInInspector]
    public float InputLeftStickX;
    [HideInInspector]
    public float InputLeftStickY;
    [HideInInspector]
    public float InputRightStickX;
    [HideInInspector]
    public float InputRightStickY;
    [HideInInspector]
    public float InputLeftTrigger;
    [HideInInspector]
    public float InputRightTrigger;
    /// <summary>
    /// Each Down flag is true for a single FixedUpdate sample per press. The Incessant flags stay
    /// true for as long as the button is held.
    /// </summary>
    [HideInInspector]
    public bool InputLeftTriggerDown;
    [HideInInspector]
    public bool InputRightTriggerDown;
    [HideInInspector]
    public bool InputAButtonDown;
    [HideInInspector]
    public bool InputBButtonDown;
    [HideInInspector]
    public bool InputXButtonDown;
    [HideInInspector]
    public bool InputYButtonDown;
    [HideInInspector]
    public bool InputLeftBumperButtonDown;
    [HideInInspector]
    public bool InputRightBumperButtonDown;
    [HideInInspector]
    public bool InputLeftBumperButtonIncessant;
    [HideInInspector]
    public bool InputRightBumperButtonIncessant;
    [HideInInspector]
    public bool InputXButtonIncessant;
    [HideInInspector]
    public bool InputBButtonIncessant;
    [HideInInspector]
    public bool InputYButtonIncessant;
    [HideInInspector]
    public bool InputAButtonIncessant;
    [HideInInspector]
    public bool IsRaising = false;
    /// <summary>
    /// Drives the sword-hand layers in Update and gates PlayerAttackDetect and
    /// PlayerStickSwordDetect; ClearEnergy sets it false.
    /// </summary>
    [HideInInspector]
    public bool HasSword;
    /// <summary>
    /// Recomputed every Update. PlayerArcheryDetect additionally needs the left trigger past 0.5
    /// and no active transition.
    /// </summary>
    [HideInInspector]
    public bool CanArchery = false;
    /// <summary>
    /// Set by PlayerBeLock and cleared by PlayerBeUnlock. While true it blocks CanArchery, the
    /// IsMoving flag, the sword-hand fade-in, and the edge, fall, ladder and stick-sword
    /// detections.
    /// </summary>
    [HideInInspector]
    public bool BeSpiderLock = false;
    [HideInInspector]
    public bool CanRotate = false;
    [HideInInspector]
    public bool InWind = false;

    /// <summary>
    /// Set in GetInput. It is 0 outside the HoldProp state, 2 in HoldProp while sprinting with an
    /// input direction longer than 0.5, and 1 otherwise.
    /// </summary>
    [HideInInspector]
    public int CameraPanning = 0;
    [HideInInspector]
    public bool LockState = false;
    [HideInInspector]
    public int CurSwordGroupTag = 0;
    [HideInInspector]
    public Vector3 WindSpeed;

    private readonly Vector3 gravity = new Vector3(0f, -13.0f, 0f);
    /// <summary>
    /// Every lookup below is by exact string: behaviour, input axis, animator state, transition,
    /// tag and FSM variable names must match the assets.
    /// </summary>
    private readonly string NAME_EDGESTATE = "ClimbEdgeState";
    private readonly string NAME_CLIFFSTATE = "ClimbCliffState";
    private readonly string NAME_CIRRUSSTATE = "ClimbCirrusState";
    private readonly string NAME_LADDERSTATE = "ClimbLadderState";
    private readonly string NAME_RATTANSTATE = "ClimbRattanState";
    private readonly string NAME_JUMPSTATE = "JumpState";
    private readonly string NAME_LADDERIDLEUPTOGROUND = "LadderIdleUpToGround";
    private readonly string INPUT_LEFTSTICKXAXIS = "LeftStickXAxis";
    private readonly string INPUT_LEFTSTICKYAXIS = "LeftStickYAxis";
    private readonly string INPUT_RIGHTSTICKXAXIS = "RightStickXAxis";
    private readonly string INPUT_RIGHTSTICKYAXIS = "RightStickYAxis";
    private readonly string INPUT_LEFTTRIGGERAXIS = "LeftTriggerAxis";
    private readonly string INPUT_RIGHTTRIGGERAXIS = "RightTriggerAxis";
    private readonly string INPUT_LEFTBUMPERBUTTON = "LeftBumperButton";
    private readonly string INPUT_RIGHTBUMPERBUTTON = "RightBumperButton";
    private readonly string INPUT_XBUTTON = "XButton";
    private readonly string INPUT_BBUTTON = "BButton";
    private readonly string INPUT_YBUTTON = "YButton";
    private readonly string INPUT_ABUTTON = "AButton";
    private readonly string EVENT_BREAK = "break";
    private readonly string TAG_LOCK = "Lock";
    private readonly string TAG_ARCHERYSUCCESS = "ArcherySuccess";
    private readonly string TAG_CROUCH = "Crouch";
    private readonly string TRANSITION_IDLEMOVE = "Idle -> Move";
    private readonly string TRANSITION_MOVEIDLE = "Move -> Idle";
    private readonly string NAME_IDLE = "Idle";
    private readonly string NAME_MOVE = "Move";
    private readonly string NAME_TURNINPLACE = "TurnInPlace";
    private readonly string NAME_FINDWAY = "FindWay";
    private readonly string NAME_EMPTY = "Empty";
    private readonly string NAME_STICKIDLE = "StickIdle";
    private readonly string NAME_GODANGLE = "GodAngle";
    private readonly string NAME_CHINESE = "光箭检测";
    private readonly string NAME_STICKSWORD = "StickSword";
    private readonly string NAME_CANSTICKFRONT = "可插面前";
    private readonly string NAME_FSM = "FSM";
    private readonly string NAME_TYPE = "type";
    private readonly string NAME_CURRENTBLOOD = "curBlood";
    private readonly string NAME_BLOODUPLIMIT = "BloodUpLimit";
    private readonly string NAME_ENERGYLIMIT = "能量上限";
    private readonly string NAME_VIRTUALENERGY = "虚拟能量";
    private readonly string NAME_CURRENTENERGY = "当前能量";
    /// <summary>
    /// Parameter and transition names are hashed once per instance, so the animator calls compare
    /// ints instead of strings.
    /// </summary>
    private readonly int HASH_IDLELEG = Animator.StringToHash("IdleLeg");
    private readonly int HASH_ISMOVING = Animator.StringToHash("IsMoving");
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_FORWARD = Animator.StringToHash("Forward");
    private readonly int HASH_SWITCH = Animator.StringToHash("Switch");
    private readonly int HASH_TURNONMOVE = Animator.StringToHash("TurnOnMove");
    private readonly int HASH_BREAK = Animator.StringToHash("Break");
    private readonly int HASH_LADDERSPEED = Animator.StringToHash("LadderSpeed");
    private readonly int HASH_ISROTATING = Animator.StringToHash("IsRotating");
    private readonly int HASH_ATTACTSTATE = Animator.StringToHash("AttackState");
    private readonly int HASH_COMPOUND = Animator.StringToHash("Compound");
    private readonly int HASH_DIESTATE = Animator.StringToHash("DieState");
    private readonly int HASH_END = Animator.StringToHash("End");
    private readonly int HASH_FINDWAY = Animator.StringToHash("FindWay");
    /// <summary>
    /// PlayerStickSwordDetect compares the current transition's nameHash against these four
    /// dodge-roll exits, so a stick can begin while the roll is still blending out.
    /// </summary>
    private readonly int HASH_TRANSITION_D0I = Animator.StringToHash("DodgeRoll 0 -> Idle");
    private readonly int HASH_TRANSITION_DM = Animator.StringToHash("DodgeRoll -> Move");
    private readonly int HASH_TRANSITION_D0M = Animator.StringToHash("DodgeRoll 0 -> Move");
    private readonly int HASH_TRANSITION_DI = Animator.StringToHash("DodgeRoll -> Idle");

    /// <summary>
    /// FindEnemy climbs only through parents on this layer. The field is static, so changing it
    /// affects every caller.
    /// </summary>
    public static int EnemyLayer = 19;

    /// <summary>
    /// These latches record whether each button or trigger was already down at the previous
    /// GetInput, so a Down flag fires once per press instead of every sample.
    /// </summary>
    private bool mAButtonPressDown;
    private bool mBButtonPressDown;
    private bool mXButtonPressDown;
    private bool mYButtonPressDown;
    private bool mLeftBumperButtonPressDown;
    private bool mRightBumperButtonPressDown;
    private bool mLeftTriggerPressDown;
    private bool mRightTriggerPressDown;
    /// <summary>
    /// transferControl and transferInput only cache the last answer of GetDisableControl and
    /// GetDisableInput. The counters are the real state.
    /// </summary>
    private bool transferControl;
    /// <summary>
    /// Counts outstanding SetDisableControl(true) calls, so nested disables need the same number of
    /// enables; it is clamped at zero.
    /// </summary>
    private int disableControlCount;
    private bool transferInput;
    private int disableInputCount;
    /// <summary>
    /// TuneCountAdd raises this count, and TuneTiming resets it after more than 0.5 s without a
    /// change.
    /// </summary>
    private int TuneCount;
    private int LastTune;
    private float timing;
    /// <summary>
    /// Arming flag and timer for GodCheat's two-press sequence.
    /// </summary>
    private bool goCheat;
    private float cheatCount;

    private float mInputDelayTime;
    private bool mGroundIKSwitch;
    /// <summary>
    /// True while LateUpdate is still ramping the AimIK weight toward 1.
    /// </summary>
    private bool mAimIKSwitch;
    /// <summary>
    /// Holds the vertical velocity that the previous PlayerTransforming call added from animation,
    /// so the next call can subtract it and keep only the physics part.
    /// </summary>
    private float lastVelocityY;
    /// <summary>
    /// Handle of the running SetFullFloods loop. A second InvincibilityMode call stops the first
    /// loop before starting another, so only one runs.
    /// </summary>
    private Coroutine fullFloodsCoroutine;

    /// <summary>
    /// Requires PlayerAnimator, Camera.main, ClimbCheckerData and all four climb curves to be
    /// assigned, since the curve keys are indexed directly.
    /// </summary>
    private void Awake()
    {
        // transform.parent must exist, because its game object becomes the global player root.
        Const.player = transform.parent.gameObject;
        Const.playerGlobalVariableAgent = this;
        // Pre-sizes the shared line list to 29 null slots. Update walks indices 0 to 28 of both
        // this list and LineRenderers, so that array needs at least 29 entries once any slot is
        // filled.
        for (int i = 0; i < 29; i++)
        {
            PlayerConst.LinePointArray.Add(null);
        }
        PlayerCamera = Camera.main.transform;
        ThirdPersonCamera = PlayerCamera.parent.GetComponent<ThirdPersonCamera>();
        EnemyGroup = new List<SphereCollider>();
        FastenSwordGather = new List<GameObject>();
        ClimbEdgeState = NamedAnimatorSMBFinder.Find<ClimbEdgeState>(PlayerAnimator, NAME_EDGESTATE);
        ClimbEdgeState.ClimbEdgeChecker = PhysicsCheckerFactory.Create(ClimbCheckerData);
        // HMax is the span between the curve's first and last key values. For keys 0 and -1.5 it
        // is 1.5, and the absolute value makes the result the same whichever end is higher.
        ClimbEdgeState.ClimbHMax = Mathf.Abs(ClimbEdgeMoveHCurve.keys[0].value - ClimbEdgeMoveHCurve.keys[ClimbEdgeMoveHCurve.length - 1].value);
        ClimbCliffState = NamedAnimatorSMBFinder.Find<ClimbCliffState>(PlayerAnimator, NAME_CLIFFSTATE);
        ClimbCliffState.ClimbCliffChecker = PhysicsCheckerFactory.Create(ClimbCheckerData);
        ClimbCliffState.CliffHMax = Mathf.Abs(ClimbCliffMoveHCurve.keys[0].value - ClimbCliffMoveHCurve.keys[ClimbCliffMoveHCurve.length - 1].value);
        ClimbCirrusState = NamedAnimatorSMBFinder.Find<ClimbCirrusState>(PlayerAnimator, NAME_CIRRUSSTATE);
        ClimbCirrusState.ClimbCirrusChecker = PhysicsCheckerFactory.Create(ClimbCheckerData);
        ClimbCirrusState.CirrusHMax = Mathf.Abs(ClimbCirrusMoveHCurve.keys[0].value - ClimbCirrusMoveHCurve.keys[ClimbCirrusMoveHCurve.length - 1].value);
        ClimbCirrusState.CirrusVMax = Mathf.Abs(ClimbCirrusMoveVCurve.keys[0].value - ClimbCirrusMoveVCurve.keys[ClimbCirrusMoveVCurve.length - 1].value);
        ClimbLadderState = NamedAnimatorSMBFinder.Find<ClimbLadderState>(PlayerAnimator, NAME_LADDERSTATE);
        ClimbRattanState = NamedAnimatorSMBFinder.Find<ClimbRattanState>(PlayerAnimator, NAME_RATTANSTATE);
    }

    /// <summary>
    /// Each collected blood cell raises the health cap by 10 before the jump state is wired.
    /// </summary>
    private void Start()
    {
        // For example, 3 collected cells give 3 × 10 = 30 added to BloodUpLimit.
        float extraBlood = GetExtraBlood() * 10;
        PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_BLOODUPLIMIT).Value += extraBlood;
        // Current health is filled to the raised cap only when it is exactly 0, so a nonzero value
        // already in the FSM is kept.
        if (PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value == 0)
        {
            PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value = PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_BLOODUPLIMIT).Value;
        }
        JumpState = NamedAnimatorSMBFinder.Find<JumpState>(PlayerAnimator, NAME_JUMPSTATE);
        JumpState.JumpFromGroundMethod = new JumpFromGroundMethod(JumpState);
        // Ground and free jumps derive their launch values from the same three tuning fields.
        JumpState.JumpFromGroundMethod.calcInitialvelocity(maxJumpInPlaceHeight, maxJumpForwardHeight, maxJumpForwardLength);
        JumpState.JumpDirectionMethod = new JumpDirectionMethod(JumpState);
        JumpState.JumpDirectionFreeMethod = new JumpDirectionFreeMethod(JumpState);
        JumpState.JumpDirectionFreeMethod.calcInitialvelocity(maxJumpInPlaceHeight, maxJumpForwardHeight, maxJumpForwardLength);
        JumpState.JumpDownFreeMethod = new JumpDownFreeMethod(JumpState);
        IdleLegInit();
    }

    /// <summary>
    /// Order within the frame matters. The line slots built last frame are activated first, then
    /// SwordLineUpdate rebuilds them, then the sword list is pruned, and finally the archery and
    /// sword-hand state is derived.
    /// </summary>
    void Update()
    {
        // Restores the 29 slots so the indexed loop below stays in range, even if the list was
        // shortened since the last frame.
        while (PlayerConst.LinePointArray.Count < 29)
        {
            PlayerConst.LinePointArray.Add(null);
        }
        for (int i = 0; i <= 28; i++)
        {
            if (PlayerConst.LinePointArray[i] != null)
            {
                // A renderer is switched on only when both endpoint swords exist and their first
                // child is active in the hierarchy. This loop only ever switches renderers on.
                if ((PlayerConst.LinePointArray[i].LineStartPoint != null
                    && PlayerConst.LinePointArray[i].LineStartPoint.transform.GetChild(0).gameObject.activeInHierarchy)
                    && (PlayerConst.LinePointArray[i].LineEndPoint != null
                    && PlayerConst.LinePointArray[i].LineEndPoint.transform.GetChild(0).gameObject.activeInHierarchy))
                {
                    LineRenderers[i].gameObject.SetActive(true);
                }
            }
        }
        SwordLineUpdate();
        if (IsBossScene)
        {
            // The boss target refreshes only while the left trigger is below 0.5, which holds
            // ClosedBoss fixed while aiming. Both points must be non-null, and on equal distances
            // the first point wins.
            if (InputLeftTrigger < 0.5f && BossAimPoint[0] != null && BossAimPoint[1] != null)
            {
                float tempDistance1 = Vector3.Distance(BossAimPoint[0].position, transform.position);
                float tempDistance2 = Vector3.Distance(BossAimPoint[1].position, transform.position);
                if (tempDistance1 <= tempDistance2)
                {
                    ClosedBoss = BossAimPoint[0];
                }
                else
                {
                    ClosedBoss = BossAimPoint[1];
                }
            }
        }
        // The loop walks backwards so that removing an entry does not skip the next one. Destroyed
        // or inactive swords are pruned after SwordLineUpdate has already run this frame, so that
        // pass can still see the inactive ones; it leaves out destroyed ones itself.
        for (int i = FastenSwordGather.Count - 1; i >= 0; i--)
        {
            if (FastenSwordGather[i] == null || !FastenSwordGather[i].activeInHierarchy)
            {
                FastenSwordGather.Remove(FastenSwordGather[i]);
            }
        }
        TuneTiming();
        // Archery needs one of four states: a settled Idle, Move or TurnInPlace with PlayerState
        // Idle and no transition; any DodgeRoll state; Crouch inside a Crouch-tagged state; or
        // ArchRecharge inside a Lock-tagged state with no transition.
        if (((PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(NAME_IDLE) || PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(NAME_MOVE) || PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(NAME_TURNINPLACE))
            && (!PlayerAnimator.IsInTransition(0) && (PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerStateEnum.Idle)))
            || (PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerStateEnum.DodgeRoll) || (PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerStateEnum.Crouch &&
            PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_CROUCH)) || (PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerStateEnum.ArchRecharge &&
            PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsTag(TAG_LOCK) && !PlayerAnimator.IsInTransition(0)))
        {
            // Even in those states, the bow layer must be at weight exactly 0 and the player must
            // not be spider-locked.
            if (!BeSpiderLock && PlayerAnimator.GetLayerWeight((int)Layer.Bow) == 0)
            {
                CanArchery = true;
            }
            else
            {
                CanArchery = false;
            }
        }
        else
        {
            CanArchery = false;
        }
        // The sword-hand layers fade in only while a sword is held, the bow layer is below full
        // weight and no spider lock is active; in every other case they fade out.
        if (HasSword && PlayerAnimator.GetLayerWeight((int)Layer.Bow) != 1 && !BeSpiderLock)
        {
            SwordHandUpdate(true);
        }
        else
        {
            SwordHandUpdate(false);
        }
        GodCheat();
    }

    /// <summary>
    /// Input is sampled at the physics rate, so each Down flag lasts one physics step rather than
    /// one rendered frame.
    /// </summary>
    void FixedUpdate()
    {
        if (!GetDisableControl())
        {
            GetInput();
        }
    }

    /// <summary>
    /// The weight moves toward 1 at 5 per second, so a blend from 0 takes 0.2 s; the switch clears
    /// once it arrives.
    /// </summary>
    void LateUpdate()
    {
        if(mAimIKSwitch){
            float fIKWeight = Mathf.MoveTowards(AimIK.solver.IKPositionWeight,1f,Time.deltaTime*5f);
            AimIK.solver.IKPositionWeight = fIKWeight;
            if(fIKWeight >= 1f){
                mAimIKSwitch = false;
            }
        }
    }

    /// <summary>
    /// Turns the player root toward the level camera direction, aims AimIK far along the camera ray
    /// and sets a strafe velocity. Every value is read through Const.playerGlobalVariableAgent
    /// rather than through this.
    /// </summary>
    private void ArcheryPlayerControl(Animator animator)
    {
        Vector3 tempCameraFront;
        tempCameraFront = Vector3.Scale(Const.playerGlobalVariableAgent.PlayerCamera.forward, new Vector3(1, 0, 1));
        Quaternion tempTargetRotation = Quaternion.LookRotation(tempCameraFront.normalized, Vector3.up);
        // Lerp with deltaTime × 10 closes about a sixth of the remaining angle per frame at 60 fps
        // (1/60 × 10 ≈ 0.17).
        Quaternion newRotation = Quaternion.Lerp(Const.player.transform.rotation, tempTargetRotation, Time.deltaTime * 10f);
        Const.player.transform.rotation = newRotation;
        //瞄准IK
        Vector3 IKAimPosition = Const.playerGlobalVariableAgent.PlayerCamera.position + Const.playerGlobalVariableAgent.PlayerCamera.forward * 200;
        Const.playerGlobalVariableAgent.AimIK.solver.IKPosition = IKAimPosition;
        //瞄准时移动
        float LeftStickX = Const.playerGlobalVariableAgent.InputLeftStickX;
        float LeftStickY = Const.playerGlobalVariableAgent.InputLeftStickY;
        // Only a stick pushed past 0.9 moves the player, at a fixed 0.8 along a single axis. X is
        // tested first, so a full diagonal strafes sideways. The current vertical velocity is kept
        // in every branch, so gravity still applies.
        if (LeftStickX >= 0.9)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.right * 0.8f + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
        }
        else if (LeftStickX <= -0.9)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = -Const.player.transform.right * 0.8f + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
        }
        else if (LeftStickY >= 0.9)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Const.player.transform.forward * 0.8f + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
        }
        else if (LeftStickY <= -0.9)
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = -Const.player.transform.forward * 0.8f + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
        }
        else
        {
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero + Const.playerGlobalVariableAgent.PlayerRigidbody.velocity.y * Vector3.up;
        }
        //人物旋转
        if (Const.playerGlobalVariableAgent.InputRightStickX != 0)
        {
            animator.SetBool(HASH_ISROTATING, true);
        }
        else
        {
            animator.SetBool(HASH_ISROTATING, false);
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so index is 0 or 1 with equal chance,
    /// giving IdleLeg -1 or 1.
    /// </summary>
    private void IdleLegInit()
    {
        int index = Random.Range(0, 2);
        if (index == 0)
        {
            PlayerAnimator.SetFloat(HASH_IDLELEG, -1f);
        }
        else
        {
            PlayerAnimator.SetFloat(HASH_IDLELEG, 1f);
        }
    }

    /// <summary>
    /// 读取所有输入信息
    /// </summary>
    /// <returns></returns>
    private void GetInput()
    {
        // Raw axes and held states are read first. Edge flags are then derived from the latches,
        // and finally IsMoving, the sprint values and CameraPanning are updated.
        InputLeftStickX = HardInputManager.instance.getAxis(INPUT_LEFTSTICKXAXIS,false);
        InputLeftStickY = HardInputManager.instance.getAxis(INPUT_LEFTSTICKYAXIS,false);
        InputRightStickX = HardInputManager.instance.getAxis(INPUT_RIGHTSTICKXAXIS,false);
        InputRightStickY = HardInputManager.instance.getAxis(INPUT_RIGHTSTICKYAXIS,false);
        InputLeftTrigger = HardInputManager.instance.getAxis(INPUT_LEFTTRIGGERAXIS,false);
        InputRightTrigger = HardInputManager.instance.getAxis(INPUT_RIGHTTRIGGERAXIS,false);
        InputLeftBumperButtonIncessant = HardInputManager.instance.getKey(INPUT_LEFTBUMPERBUTTON,false);
        InputRightBumperButtonIncessant = HardInputManager.instance.getKey(INPUT_RIGHTBUMPERBUTTON,false);
        InputXButtonIncessant = HardInputManager.instance.getKey(INPUT_XBUTTON,false);
        InputBButtonIncessant = HardInputManager.instance.getKey(INPUT_BBUTTON,false);
        InputYButtonIncessant = HardInputManager.instance.getKey(INPUT_YBUTTON,false);
        InputAButtonIncessant = HardInputManager.instance.getKey(INPUT_ABUTTON,false);
        // Triggers use hysteresis: a press registers above 0.2 and re-arms only after falling
        // below 0.1. A trigger resting at 0.15 after a press therefore never fires a second time.
        if (!mLeftTriggerPressDown && HardInputManager.instance.getAxis(INPUT_LEFTTRIGGERAXIS,false) > 0.2)
        {
            mLeftTriggerPressDown = true;
            InputLeftTriggerDown = true;
        }
        else if (mLeftTriggerPressDown && HardInputManager.instance.getAxis(INPUT_LEFTTRIGGERAXIS,false) < 0.1)
        {
            mLeftTriggerPressDown = false;
            InputLeftTriggerDown = false;
        }
        else
        {
            InputLeftTriggerDown = false;
        }

        if (!mRightTriggerPressDown && HardInputManager.instance.getAxis(INPUT_RIGHTTRIGGERAXIS,false) > 0.2)
        {
            mRightTriggerPressDown = true;
            InputRightTriggerDown = true;
        }
        else if (mRightTriggerPressDown && HardInputManager.instance.getAxis(INPUT_RIGHTTRIGGERAXIS,false) < 0.1)
        {
            mRightTriggerPressDown = false;
            InputRightTriggerDown = false;
        }
        else
        {
            InputRightTriggerDown = false;
        }

        // Buttons use the same latch. Down is true only on the sample where the key first reads
        // held, and the latch clears on the first sample where it reads released.
        if (!mAButtonPressDown && HardInputManager.instance.getKey(INPUT_ABUTTON,false))
        {
            mAButtonPressDown = true;
            InputAButtonDown = true;
        }
        else if (mAButtonPressDown && !HardInputManager.instance.getKey(INPUT_ABUTTON,false))
        {
            mAButtonPressDown = false;
            InputAButtonDown = false;
        }
        else
        {
            InputAButtonDown = false;
        }

        if (!mBButtonPressDown && HardInputManager.instance.getKey(INPUT_BBUTTON,false))
        {
            mBButtonPressDown = true;
            InputBButtonDown = true;
        }
        else if (mBButtonPressDown && !HardInputManager.instance.getKey(INPUT_BBUTTON,false))
        {
            mBButtonPressDown = false;
            InputBButtonDown = false;
        }
        else
        {
            InputBButtonDown = false;
        }

        if (!mXButtonPressDown && HardInputManager.instance.getKey(INPUT_XBUTTON,false))
        {
            mXButtonPressDown = true;
            InputXButtonDown = true;
        }
        else if (mXButtonPressDown && !HardInputManager.instance.getKey(INPUT_XBUTTON,false))
        {
            mXButtonPressDown = false;
            InputXButtonDown = false;
        }
        else
        {
            InputXButtonDown = false;
        }

        if (!mYButtonPressDown && HardInputManager.instance.getKey(INPUT_YBUTTON,false))
        {
            mYButtonPressDown = true;
            InputYButtonDown = true;
        }
        else if (mYButtonPressDown && !HardInputManager.instance.getKey(INPUT_YBUTTON,false))
        {
            mYButtonPressDown = false;
            InputYButtonDown = false;
        }
        else
        {
            InputYButtonDown = false;
        }

        if (!mLeftBumperButtonPressDown && HardInputManager.instance.getKey(INPUT_LEFTBUMPERBUTTON,false))
        {
            mLeftBumperButtonPressDown = true;
            InputLeftBumperButtonDown = true;
        }
        else if (mLeftBumperButtonPressDown && !HardInputManager.instance.getKey(INPUT_LEFTBUMPERBUTTON,false))
        {
            mLeftBumperButtonPressDown = false;
            InputLeftBumperButtonDown = false;
        }
        else
        {
            InputLeftBumperButtonDown = false;
        }

        if (!mRightBumperButtonPressDown && HardInputManager.instance.getKey(INPUT_RIGHTBUMPERBUTTON,false))
        {
            mRightBumperButtonPressDown = true;
            InputRightBumperButtonDown = true;
        }
        else if (mRightBumperButtonPressDown && !HardInputManager.instance.getKey(INPUT_RIGHTBUMPERBUTTON,false))
        {
            mRightBumperButtonPressDown = false;
            InputRightBumperButtonDown = false;
        }
        else
        {
            InputRightBumperButtonDown = false;
        }

        // Camera axes are flattened to the ground and normalized, so the stick maps to ground
        // directions at any camera pitch. This is the same math as GetInputDirection.
        Vector3 tempCameraFront = Vector3.Scale(PlayerCamera.forward, new Vector3(1, 0, 1)).normalized;
        Vector3 tempCameraRight = Vector3.Scale(PlayerCamera.right, new Vector3(1, 0, 1)).normalized;
        Vector3 tempInputDirection = tempCameraFront * InputLeftStickY + tempCameraRight * InputLeftStickX;
        if (tempInputDirection.magnitude >= 0.1f && !BeSpiderLock)
        {
            PlayerAnimator.SetBool(HASH_ISMOVING, true);
        }
        else
        {
            PlayerAnimator.SetBool(HASH_ISMOVING, false);
        }
        // Holding the right bumper sprints: SprintSpeed 1.2, CompoundSprint 3 and ladder animation
        // speed 1.5, all reverting on release.
        if (InputRightBumperButtonIncessant)
        {
            SprintSpeed = 1.2f;
            CompoundSprint = 3f;
            PlayerAnimator.SetFloat(HASH_LADDERSPEED, 1.5f);
        }
        else
        {
            SprintSpeed = 1.0f;
            CompoundSprint = 1f;
            PlayerAnimator.SetFloat(HASH_LADDERSPEED, 1f);
        }
        if (PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerStateEnum.HoldProp)
        {
            if (InputRightBumperButtonIncessant)
            {
                if (GetInputDirection().magnitude > 0.5f)
                {
                    CameraPanning = 2;
                }
                else
                {
                    CameraPanning = 1;
                }
            }
            else
            {
                CameraPanning = 1;
            }
        }
        else
        {
            CameraPanning = 0;
        }
    }

    /// <summary>
    /// Weights live in PlayerConst, so they persist between calls and are clamped to 0–1. At 60 fps
    /// the Sword layer rises at 30/s and reaches 1 in two frames, but fades at 5/s and takes twelve
    /// frames to reach 0.
    /// </summary>
    public void SwordHandUpdate(bool hasSword)
    {
        if (hasSword)
        {
            PlayerConst.rSwordHandAnimationWeight += Time.deltaTime * 30.0f;
            if (PlayerConst.rSwordHandAnimationWeight > 1)
            {
                PlayerConst.rSwordHandAnimationWeight = 1f;
            }
            PlayerAnimator.SetLayerWeight((int)Layer.Sword, PlayerConst.rSwordHandAnimationWeight);
            if (InputRightBumperButtonIncessant)
            {
                PlayerConst.rSwordHandAnimationWeightFast += Time.deltaTime * 5.0f;
                if (PlayerConst.rSwordHandAnimationWeightFast > 1)
                {
                    PlayerConst.rSwordHandAnimationWeightFast = 1f;
                }
            }
            else
            {
                PlayerConst.rSwordHandAnimationWeightFast -= Time.deltaTime * 5.0f;
                if (PlayerConst.rSwordHandAnimationWeightFast < 0)
                {
                    PlayerConst.rSwordHandAnimationWeightFast = 0f;
                }
            }
            PlayerAnimator.SetLayerWeight((int)Layer.SwordFast, PlayerConst.rSwordHandAnimationWeightFast);
        }
        else
        {
            // Without a sword both layers fade toward 0, SwordFast regardless of whether sprint is
            // held.
            PlayerConst.rSwordHandAnimationWeight -= Time.deltaTime * 5.0f;
            if (PlayerConst.rSwordHandAnimationWeight < 0)
            {
                PlayerConst.rSwordHandAnimationWeight = 0f;
            }
            PlayerAnimator.SetLayerWeight((int)Layer.Sword, PlayerConst.rSwordHandAnimationWeight);

            PlayerConst.rSwordHandAnimationWeightFast -= Time.deltaTime * 5.0f;
            if (PlayerConst.rSwordHandAnimationWeightFast < 0)
            {
                PlayerConst.rSwordHandAnimationWeightFast = 0f;
            }
            PlayerAnimator.SetLayerWeight((int)Layer.SwordFast, PlayerConst.rSwordHandAnimationWeightFast);
        }

    }

    /// <summary>
    /// aimIndex is read with .Value, so passing null explicitly throws, while omitting the argument
    /// uses 0.
    /// </summary>
    public void SwordAppear(bool floatAir, int? aimIndex = 0)
    {
        PlayerSword.GetComponent<PlayerSwordUpdate>().FloatAir = floatAir;
        PlayerSword.GetComponent<PlayerSwordUpdate>().AimIndex = aimIndex.Value;
    }

    /// <summary>
    /// 获取以摄像机为参考系的水平输入方向
    /// </summary>
    /// <returns>取值范围是 x: -1 ~ 1, z : -1 ~ 1</returns>
    public Vector3 GetInputDirection()
    {
        Vector3 tempCameraFront = Vector3.Scale(PlayerCamera.forward, new Vector3(1, 0, 1)).normalized;
        Vector3 tempCameraRight = Vector3.Scale(PlayerCamera.right, new Vector3(1, 0, 1)).normalized;
        // The result lies in the horizontal plane and its length equals the stick vector's length,
        // so a stick at (1, 1) gives about 1.41.
        Vector3 tempInputDirection = tempCameraFront * InputLeftStickY + tempCameraRight * InputLeftStickX;
        return tempInputDirection;
    }

    //动作打断方法
    public void PlayerActionBroken()
    {
        // Interrupting an action works by forcing PlayerState to Fall.
        Debug.Log("动作打断");
        PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerStateEnum.Fall);
    }

    //边缘下落检测
    public bool PlayerEdgeDownDetect()
    {
        // Forward must be below 1.1, so a run never triggers an edge drop. The edge check must
        // also hit, and layer 0 must be in Move or in either the Idle–Move or Move–Idle
        // transition.
        if (PlayerAnimator.GetFloat(HASH_FORWARD) < 1.1f && !BeSpiderLock)
        {
            if (PlayerStateDetect.EdgeDownDetect())
            {
                if (PlayerAnimator.GetAnimatorTransitionInfo(0).IsName(TRANSITION_IDLEMOVE) ||
                    PlayerAnimator.GetAnimatorTransitionInfo(0).IsName(TRANSITION_MOVEIDLE) ||
                    PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(NAME_MOVE))
                {
                    return true;
                }
            }
        }
        return false;
    }

    //下落检测
    public bool PlayerFallDownDetect()
    {
        // Skipped while already falling or spider-locked, and while the body is still rising.
        if (PlayerAnimator.GetInteger(HASH_PLAYERSTATE) != (int)PlayerStateEnum.Fall &&
            !BeSpiderLock)
        {
            // && binds tighter than ||, so the condition reads as (ground hit at least
            // FallDownHeight + 1 below) or dead. With FallDownHeight 3, a hit at 4.5 gives 3.5 ≥
            // 3, which is a fall.
            if (PlayerRigidbody.velocity.y <= 0)
            {
                //下落高度
                if (PlayerStateDetect.FallDownDetect() && (PlayerConst.HitDistance.distance - 1.0f) >= FallDownHeight || PlayerConst.rPlayerHasDead)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //着地检测
    public bool PlayerIsGroundDetect(float length)
    {
        // Grounded if the ray hit, minus 1, lies between 0 and |velocity.y| × length, or below 0,
        // or if IsGroundedDetect passes, or whenever vertical velocity is not negative. Falling at
        // 10 with length 0.1, any hit within 2 units counts.
        if ((PlayerStateDetect.FallDownDetect() &&
            (((PlayerConst.HitDistance.distance - 1.0f) >= 0) && ((PlayerConst.HitDistance.distance - 1.0f) <= Mathf.Abs(PlayerRigidbody.velocity.y) * length) ||
            (PlayerConst.HitDistance.distance - 1.0f) < 0) || PlayerStateDetect.IsGroundedDetect() ||
            PlayerRigidbody.velocity.y >= 0))
        {
            return true;
        }
        return false;
    }

    //弓箭检测
    public bool PlayerArcheryDetect()
    {
        // rRaiseHandAnimationWeight must be exactly 0, so archery waits until any raise-hand blend
        // has fully faded.
        if (CanArchery && (InputLeftTrigger > 0.5f && !PlayerAnimator.IsInTransition(0) && PlayerConst.rRaiseHandAnimationWeight == 0))
        {
            return true;
        }
        return false;
    }

    //梯子检测
    public bool PlayerLadderDetect()
    {
        // Entering a ladder from the ground requires Idle state and is refused while
        // LadderIdleUpToGround is playing on layer 0.
        if (!BeSpiderLock && ClimbLadderState.CheckGroundToLadder() && (PlayerAnimator.GetInteger(HASH_PLAYERSTATE) == (int)PlayerStateEnum.Idle))
        {
            if (!PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(NAME_LADDERIDLEUPTOGROUND))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 攻击检测
    /// </summary>
    /// <returns></returns>
    public bool PlayerAttackDetect()
    {
        // Requires a held sword, an X press on this physics step and DieState 0.
        if (HasSword && InputXButtonDown && PlayerAnimator.GetInteger(HASH_DIESTATE) == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 插剑检测
    /// </summary>
    /// <returns></returns>
    public bool PlayerStickSwordDetect()
    {
        if (HasSword && !BeSpiderLock)
        {
            // A Y press is accepted in Idle, Move or TurnInPlace, or during any of the four
            // dodge-roll exit transitions.
            if (PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(NAME_IDLE) ||
                PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(NAME_MOVE) ||
                PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName(NAME_TURNINPLACE) ||
                PlayerAnimator.GetAnimatorTransitionInfo(0).nameHash == HASH_TRANSITION_DI ||
                PlayerAnimator.GetAnimatorTransitionInfo(0).nameHash == HASH_TRANSITION_DM ||
                PlayerAnimator.GetAnimatorTransitionInfo(0).nameHash == HASH_TRANSITION_D0I ||
                PlayerAnimator.GetAnimatorTransitionInfo(0).nameHash == HASH_TRANSITION_D0M)
            {
                if (InputYButtonDown)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 获取是否禁止控制
    /// </summary>
    /// <returns></returns>
    public bool GetDisableControl()
    {
        // Reports whether any disable request is still outstanding.
        if (disableControlCount > 0)
        {
            transferControl = true;
        }
        else
        {
            transferControl = false;
        }
        return transferControl;
    }

    /// <summary>
    /// 设置是否禁止控制
    /// </summary>
    /// <param name="disableControl"></param>
    public void SetDisableControl(bool disableControl)
    {
        // Disabling also resets the Switch trigger and zeroes Forward and TurnOnMove, so the
        // animator stops locomotion at once.
        if (disableControl)
        {
            disableControlCount++;
            PlayerAnimator.ResetTrigger(HASH_SWITCH);
            PlayerAnimator.SetFloat(HASH_FORWARD, 0);
            PlayerAnimator.SetFloat(HASH_TURNONMOVE, 0);
        }
        else
        {
            // Reference counted: after two true calls, one false call leaves the count at 1 and
            // control stays disabled.
            disableControlCount--;
            if (disableControlCount < 0)
            {
                disableControlCount = 0;
            }
        }
        // Zeroing runs on every call while the count stays positive, including a false call that
        // leaves it at 1. Readers therefore never see a press left over from before the disable.
        if (disableControlCount > 0)
        {
            InputLeftStickX = 0;
            InputLeftStickY = 0;
            InputRightStickX = 0;
            InputRightStickY = 0;
            InputLeftTrigger = 0;
            InputRightTrigger = 0;
            InputAButtonDown = false;
            InputBButtonDown = false;
            InputXButtonDown = false;
            InputYButtonDown = false;
            InputLeftBumperButtonDown = false;
            InputRightBumperButtonDown = false;
            InputLeftBumperButtonIncessant = false;
            InputRightBumperButtonIncessant = false;
            InputXButtonIncessant = false;
            InputBButtonIncessant = false;
            InputYButtonIncessant = false;
            InputAButtonIncessant = false;
        }
    }

    /// <summary>
    /// 获取是否禁止读取输入
    /// </summary>
    /// <returns></returns>
    public bool GetDisableInput()
    {
        if (disableInputCount > 0)
        {
            transferInput = true;
        }
        else
        {
            transferInput = false;
        }
        return transferInput;
    }

    /// <summary>
    /// 设置是否禁止读取输入
    /// </summary>
    /// <param name="disableInput"></param>
    public void SetDisableInput(bool disableInput)
    {
        // Counts like SetDisableControl but only mirrors the result into
        // PlayerConst.rDisableInput, and leaves the Input fields untouched.
        if (disableInput)
        {
            disableInputCount++;
        }
        else
        {
            disableInputCount--;
            if (disableInputCount < 0)
            {
                disableInputCount = 0;
            }
        }
        if (disableInputCount > 0)
        {
            PlayerConst.rDisableInput = true;
        }
        else
        {
            PlayerConst.rDisableInput = false;
        }
    }

    ///<summary> 
    ///人物状态改变  
    ///</summary>
    public void PlayerTransforming(Vector4? transTag = null)
    {
        //初始化
        if (transTag == null)
        {
            // A null tag means every axis is applied and the root rotation is copied.
            transTag = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
        }
        //人物速度初始化
        Vector3 deltaPosition = transform.parent.InverseTransformVector(PlayerAnimator.deltaPosition);
        // The animator delta is taken into the parent's local space, so the x, y and z mask
        // applies along the character's own right, up and forward axes. Dividing by deltaTime then
        // turns the step into a velocity: 0.05 forward in a 0.02 s step gives 2.5 per second.
        Vector3 nowVelocity = transform.parent.TransformVector(
            new Vector3(deltaPosition.x * transTag.Value.x,
                        deltaPosition.y * transTag.Value.y,
                        deltaPosition.z * transTag.Value.z))
                        / Time.deltaTime;

        // Last call's animated y is removed and the new one added, so the physics part of vertical
        // velocity, such as gravity, carries over. With lastVelocityY 1, current y 0.5 and new y
        // 2, the result is 0.5 − 1 + 2 = 1.5.
        PlayerRigidbody.velocity = (PlayerRigidbody.velocity.y - lastVelocityY) * Vector3.up + nowVelocity;
        lastVelocityY = nowVelocity.y;
        // Only an exact w of 1 copies the root rotation onto the parent; any other value leaves
        // rotation unchanged here.
        if (transTag.Value.w == 1.0f)
        {
            transform.parent.rotation = PlayerAnimator.rootRotation;
        }
    }

    /// <summary>
    /// Applies root motion by moving transforms instead of setting velocity. The masked-in part
    /// moves the parent root, and the masked-out part shifts this child, so the body still shows
    /// the full animated motion. TransSubClear undoes the child offset.
    /// </summary>
    public void PlayerTransforming2(Vector4? transTag = null)
    {
        //初始化
        if (transTag == null)
        {
            transTag = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
        }
        //人物速度初始化
        Vector3 deltaPosition = transform.parent.InverseTransformVector(PlayerAnimator.deltaPosition);
        // With tag x 0, a 0.1 sideways step goes entirely to this child and the root stays put.
        // With x 1 the root moves 0.1 and the child does not move.
        transform.localPosition += new Vector3(deltaPosition.x * (1 - transTag.Value.x),
                                    deltaPosition.y * (1 - transTag.Value.y),
                                    deltaPosition.z * (1 - transTag.Value.z));
        transform.parent.position += transform.parent.TransformVector(
            new Vector3(deltaPosition.x * transTag.Value.x,
                        deltaPosition.y * transTag.Value.y,
                        deltaPosition.z * transTag.Value.z));
        // w of 1 turns the root; any other value turns only this child to the animator's root
        // rotation.
        if (transTag.Value.w == 1.0f)
        {
            transform.parent.rotation = PlayerAnimator.rootRotation;
        }
        else
        {
            transform.rotation = PlayerAnimator.rootRotation;
        }
    }

    /// <summary>
    /// Snaps this child back onto the root, discarding offsets and rotation left by
    /// PlayerTransforming2.
    /// </summary>
    public void TransSubClear()
    {
        transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// 设置是否有物理效果
    /// </summary>
    /// <param name="isEnabled"></param>
    public void setPhysicsEnabled(bool isEnabled)
    {
        // Disabling makes the capsule a trigger and the body kinematic without gravity, so
        // animation or scripts can place the player freely.
        PlayerCapsule.isTrigger = !isEnabled;
        PlayerRigidbody.useGravity = isEnabled;
        PlayerRigidbody.isKinematic = !isEnabled;
    }

    public void setGroundIKEnable(bool isEnable)
    {
    }

    public void setAimIKEnable(bool isEnable)
    {
        mAimIKSwitch = isEnable;
        // Both branches start the weight at 0. Enabling shows the AimIK object and lets LateUpdate
        // blend it in, while disabling hides it at once.
        if(isEnable){
            AimIK.solver.IKPositionWeight = 0f;
            AimIK.gameObject.SetActive(true);
        }else{
            AimIK.solver.IKPositionWeight = 0f;
            AimIK.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 设置角色脚下摩擦力
    /// </summary>
    /// <param name="isEnable"></param>
    public void setFrictionEnable(bool isEnable)
    {
        // PlayerMaterials needs two entries: index 0 is used when friction is on, index 1 when it
        // is off.
        if (isEnable)
        {
            PlayerCapsule.material = PlayerMaterials[0];
        }
        else
        {
            PlayerCapsule.material = PlayerMaterials[1];
        }
    }
    /// <summary>
    /// 设置寻路点
    /// </summary>
    /// <param name="point"></param>
    public void SetFindWayPoint(Transform point)
    {
        // Before path following starts, attacks, archery, the bow, the arrow and the charge light
        // are shut down. Capsule size and physics return to normal, PlayerState goes to Idle and
        // three sound events stop. Only then are the target stored and FindWay fired; EndFindWay
        // fires End to leave it.
        ThumpAttackObject.SetActive(false);
        TouchAttackObject.SetActive(false);
        PlayerSwordSmoothTrail.Emit = false;
        PlayerConst.rIsArcheryState = false;
        BowAnimator.Play(NAME_EMPTY, 0, 0.0f);
        setAimIKEnable(false);
        PlayerBow.gameObject.SetActive(false);
        // The arrow goes back to the pool of ArrowPrefab, and the static reference is cleared so
        // later cleanups skip it.
        if (ArrowFSM != null)
        {
            Const.getPool(ArrowPrefab).FastDestroy(ArrowFSM.gameObject);
            ArrowFSM = null;
        }
        PlayerAnimator.SetLayerWeight((int)Layer.Archery, 0);
        // Centering at half the height puts the capsule's bottom at the local origin; a height of
        // 2 gives a center of 1.
        PlayerCapsule.height = PlayerConst.CapsuleHeight.Normal;
        PlayerCapsule.center = new Vector3(0, PlayerConst.CapsuleHeight.Normal / 2, 0);
        setPhysicsEnabled(true);
        setFrictionEnable(true);
        CanRotate = false;
        PlayerConst.rInteracting = false;
        PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerStateEnum.Idle);
        // AkEventGather must be long enough for these indices; RYL_Stop ignores null entries.
        RYL_Stop(AkEventGather[38]);
        RYL_Stop(AkEventGather[16]);
        RYL_Stop(AkEventGather[6]);
        StoreLight.SetActive(false);
        FindWayPoint = point;
        PlayerAnimator.SetTrigger(HASH_FINDWAY);
    }

    public void EndFindWay()
    {
        PlayerAnimator.SetTrigger(HASH_END);
    }
    
    /// <summary>
    /// 重置玩家状态机，使其回到未活动时的状态
    /// </summary>
    public void WhiteStateReset(
        IInteractiveObject interactiveObject,
        GameObject nearObject,
        InteractiveAnimationPlay interactiveAnimation)
    {
        // The player is handed to an interactive object: the object is notified first, physics is
        // turned off, the target pose is stored in PlayerConst, and HoldProp is entered through
        // Compound before the DelayedButton animation starts.
        interactiveObject.act(this);
        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
        Const.playerGlobalVariableAgent.setGroundIKEnable(false);
        // Reparenting the root under the pose's parent makes the player follow that object's frame
        // as it moves.
        Const.player.transform.parent = interactiveObject.getPlayerPos().parent;
        PlayerConst.InteractiveObject = interactiveObject;
        PlayerConst.rTargetRotation = Quaternion.LookRotation(interactiveObject.getPlayerPos().forward, Vector3.up);
        PlayerConst.rTargetPosition = interactiveObject.getPlayerPos().position;
        Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_COMPOUND);
        Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerStateEnum.HoldProp);
        interactiveAnimation.InteractiveAnimationInit(
            PlayerConst.rTargetPosition,
            PlayerConst.rTargetRotation,
            InteractiveType.DelayedButton,
            nearObject);
    }
    /// <summary>
    /// 清除能量
    /// </summary>
    public void ClearEnergy()
    {
        // Both energy counters are zeroed before the sword, its arm glow and the line detector are
        // hidden.
        EnergyVesselFSM.FsmVariables.GetFsmInt(NAME_VIRTUALENERGY).Value = 0;
        EnergyVesselFSM.FsmVariables.GetFsmInt(NAME_CURRENTENERGY).Value = 0;
        PlayerSword.gameObject.SetActive(false);
        ArmShineControl.SetShineSwitch(1, 0f);
        // With HasSword false, Update fades the sword-hand layers out from the next frame.
        HasSword = false;
        PlayerSwordLineDetect.gameObject.SetActive(false);
    }
    /// <summary>
    /// 更改跌落状态参数
    /// </summary>
    /// <param name="fallDownHeight"></param>
    /// <param name="proneHeight"></param>
    public void SetFallStateHeight(float fallDownHeight, float proneHeight)
    {
        // Changes the fall thresholds at runtime; the detection methods read them on their next
        // call.
        FallDownHeight = fallDownHeight;
        FallProneHeight = proneHeight;
    }
    /// <summary>
    /// 清理空中物体检测使用参数
    /// </summary>
    public void ResetPCVariables()
    {
        // Clears the current interaction so later interaction checks start with nothing selected.
        PlayerConst.rInteracting = false;
        PlayerConst.rCurrentInteractive = null;
    }
    /// <summary>
    /// 获得多余的血滴带来的额外血量
    /// </summary>
    /// <returns></returns>
    public float GetExtraBlood()
    {
        // Returns the number of collected blood cells; Start multiplies it by 10.
        return CollectionData.instance.bloodCells.Count;
    }
    /// <summary>
    /// Climbs the parent chain while each parent is on EnemyLayer and returns the highest such
    /// object. For hand → arm → body with arm and body on that layer, a call on hand returns body.
    /// The layer of the object passed in is never checked.
    /// </summary>
    public static GameObject FindEnemy(GameObject enemy)
    {
        GameObject tempEnemy = null;
        Transform parent = enemy.transform.parent;
        // An object with no parent is returned as is.
        if (parent == null)
        {
            return enemy;
        }
        else
        {
            int layer = parent.gameObject.layer;
            if (layer == EnemyLayer)
            {
                tempEnemy = FindEnemy(parent.gameObject);
                return tempEnemy;
            }
            else
            {
                return enemy;
            }
        }
    }

    public void SetArrow(GameObject arrow)
    {
        // Stores only the arrow's FSM named by NAME_CHINESE; both cleanup paths reach the arrow's
        // game object through it.
        ArrowFSM = arrow.FindFSM(NAME_CHINESE);
    }

    /// <summary>
    /// Spider lock: Idle with the Break trigger, physics off, root motion on, IdleLeg 3 and the
    /// SpiderLock layer at full weight. Archery, the arrow and the attack effects are then torn
    /// down the same way SetFindWayPoint does it.
    /// </summary>
    public void PlayerBeLock()
    {
        PlayerConst.rInteracting = false;
        BeSpiderLock = true;
        PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerStateEnum.Idle);
        PlayerAnimator.SetTrigger(HASH_BREAK);
        setPhysicsEnabled(false);
        setGroundIKEnable(false);
        PlayerAnimator.applyRootMotion = true;
        PlayerAnimator.SetBool(HASH_ISMOVING, false);
        PlayerAnimator.SetFloat(HASH_IDLELEG, 3);
        PlayerAnimator.SetLayerWeight((int)Layer.SpiderLock, 1);
        PlayerAnimator.SetLayerWeight((int)Layer.Archery, 0);
        SwordAnimator.Play(NAME_STICKIDLE, 0, 0.0f);
        Debug.Log("弓箭消失");
        PlayerConst.rIsArcheryState = false;
        BowAnimator.Play(NAME_EMPTY, 0, 0.0f);
        setAimIKEnable(false);
        PlayerBow.gameObject.SetActive(false);
        if (ArrowFSM != null)
        {
            Const.getPool(Const.playerGlobalVariableAgent.ArrowPrefab).FastDestroy(ArrowFSM.gameObject);
            ArrowFSM = null;
        }
        ThumpAttackObject.SetActive(false);
        TouchAttackObject.SetActive(false);
        PlayerSwordSmoothTrail.Emit = false;
        // The capsule stays enabled, but as a trigger, because setPhysicsEnabled(false) set
        // isTrigger.
        PlayerCapsule.enabled = true;
    }

    /// <summary>
    /// Reverses the lock's physics, root motion and layer, sets IdleLeg to -1 and clears rCanBeHit.
    /// Archery and sword visuals are not restored here.
    /// </summary>
    public void PlayerBeUnlock()
    {
        PlayerConst.rCanBeHit = false;
        BeSpiderLock = false;
        setPhysicsEnabled(true);
        setGroundIKEnable(true);
        PlayerAnimator.applyRootMotion = false;
        PlayerAnimator.SetFloat(HASH_IDLELEG, -1);
        PlayerAnimator.SetLayerWeight((int)Layer.SpiderLock, 0);
    }

    public void SetRigidBodyConstraints(Rigidbody rigidBody, ConstraintsUnite cu)
    {
        rigidBody.constraints = cu;
    }

    public void StickSwordDetect()
    {
        AdsorbStickSwordDetect.StickRaycastDetect();
        // When a stick point is already known, its FSM type decides the pose. Otherwise the front
        // and down raycasts run and PlayerConst.rCanStickFront decides. Front uses AttackState 3
        // and StickSwordPositions[0]; anything else uses 4 and [1].
        if (ClosedStickPoint == null)
        {
            StickSwordFrontDetect.StickRaycastDetect();
            StickSwordDownDetect.StickRaycastDetect();
            if (PlayerConst.rCanStickFront)
            {
                PlayerAnimator.SetInteger(HASH_ATTACTSTATE, 3);
                CurrentStickSwordPosition = StickSwordPositions[0];
            }
            else
            {
                PlayerAnimator.SetInteger(HASH_ATTACTSTATE, 4);
                CurrentStickSwordPosition = StickSwordPositions[1];
            }
        }
        else
        {
            // The point needs an FSM named FSM with an enum variable named type, whose value is
            // cast to StickSwordType.
            StickSwordType tempType = (StickSwordType)ClosedStickPoint.gameObject.FindFSM(NAME_FSM).FsmVariables.GetFsmEnum(NAME_TYPE).Value;
            if (tempType == StickSwordType.Front)
            {
                PlayerAnimator.SetInteger(HASH_ATTACTSTATE, 3);
                CurrentStickSwordPosition = StickSwordPositions[0];
            }
            else
            {
                PlayerAnimator.SetInteger(HASH_ATTACTSTATE, 4);
                CurrentStickSwordPosition = StickSwordPositions[1];
            }
        }
        // Restarting at normalized time 0 replays the clip even if the sword animator is already
        // in StickSword.
        SwordAnimator.Play(NAME_STICKSWORD, 0, 0.0f);
        PlayerAnimator.SetInteger(HASH_PLAYERSTATE, (int)PlayerStateEnum.Attack);
    }

    IEnumerator testCoroutine()
    {
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Hides the energy vessel and starts a loop that keeps health at its cap.
    /// </summary>
    public void InvincibilityMode()
    {
        EnergyVesselFSM.gameObject.SetActive(false);
        if (fullFloodsCoroutine != null)
        {
            StopCoroutine(fullFloodsCoroutine);
        }
        fullFloodsCoroutine = StartCoroutine(SetFullFloods());
    }

    /// <summary>
    /// Shows the vessel again and stops the loop; health stays wherever the loop last set it.
    /// </summary>
    public void InvincibilityModeClose()
    {
        EnergyVesselFSM.gameObject.SetActive(true);
        if (fullFloodsCoroutine != null)
        {
            StopCoroutine(fullFloodsCoroutine);
            fullFloodsCoroutine = null;
        }
    }

    /// <summary>
    /// The wait comes first, so health refills 0.5 s after the start and every 0.5 s after that,
    /// until the coroutine is stopped.
    /// </summary>
    IEnumerator SetFullFloods()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_CURRENTBLOOD).Value = PlayerHealthFSM.FsmVariables.GetFsmFloat(NAME_BLOODUPLIMIT).Value;
        }
    }

    /// <summary>
    /// Passes the duration straight to PlayerColorChange.
    /// </summary>
    public void InvincibleReveal(float time)
    {
        PlayerColorChange.InvincibleReveal(time);
    }

    /// <summary>
    /// Each call extends the current streak that TuneTiming watches.
    /// </summary>
    public void TuneCountAdd()
    {
        TuneCount ++;
        Debug.Log("加1====="+TuneCount);
    }
    public float GetTuneCount()
    {
        return TuneCount;
    }
    /// <summary>
    /// The streak survives while calls come less than 0.5 s apart. After more than 0.5 s without a
    /// change it resets to 0, and once it reaches 20 the MaximumLimit achievement is reported. For
    /// example, 20 calls 0.3 s apart unlock it, but a 0.6 s gap at call 10 starts over.
    /// </summary>
    private void TuneTiming()
    {
        if(LastTune == TuneCount)
        {
            timing += Time.deltaTime;
            if(timing > 0.5f)
            {
                TuneCount = 0;
                LastTune = 0;
            }
        }
        else
        {
            timing = 0f;
        }
        // LastTune is taken after the comparison, so the next frame compares against this frame's
        // count.
        LastTune = TuneCount;
        if(TuneCount >= 20)
        {
            Debug.Log("爆满20根剑");
            CollectionData.Achievements(CollectionData.Achievement.MaximumLimit);
        }
    }

    /// <summary>
    /// Free-view mode: plays GodAngle, turns physics, ground IK and friction off, levels the root,
    /// clears the child offset and disables the third-person camera. GodCheat's first step
    /// re-enables that camera.
    /// </summary>
    public void GodAngleOfView()
    {
        PlayerAnimator.Play(NAME_GODANGLE);
        setPhysicsEnabled(false);
        setGroundIKEnable(false);
        setFrictionEnable(false);
        Const.player.transform.rotation = Quaternion.identity;
        TransSubClear();
        PlayerCamera.parent.GetComponent<ThirdPersonCamera>().enabled = false;
    }

    private void GodCheat()
    {
        // First step: left-stick click with the D-pad pushed left arms the sequence, resets the
        // player, re-enables the camera and releases one control disable.
        if (HardInputManager.instance.getKeyDown("LeftStickButton",false) && HardInputManager.instance.getAxis("DPadXAxisWin",false) <= -0.9 && !goCheat)
        {
            goCheat = true;
            cheatCount = 0;
            PlayerAnimator.SetTrigger("ResetPlayer");
            PlayerCamera.parent.GetComponent<ThirdPersonCamera>().enabled = true;
            SetDisableControl(false);
        }
        else if (goCheat)
        {
            // Time counts only while both inputs are released; more than 1 s of release disarms
            // the sequence.
            if (!HardInputManager.instance.getKeyDown("LeftStickButton",false) && HardInputManager.instance.getAxis("DPadXAxisWin",false) == 0)
            {
                cheatCount += Time.deltaTime;
                if (cheatCount > 1f)
                {
                    goCheat = false;
                }
            }
            // A second press after some release time, but within 1 s of it, opens GodAngleOfView.
            // The timer restarts so the sequence can repeat.
            if (HardInputManager.instance.getKeyDown("LeftStickButton",false) && HardInputManager.instance.getAxis("DPadXAxisWin",false) <= -0.9 && cheatCount <= 1f && cheatCount != 0)
            {
                GodAngleOfView();
                cheatCount = 0;
            }
        }
    }

    /// <summary>
    /// Rebuilds PlayerConst.LinePointArray as a minimum spanning tree over the stuck swords, giving
    /// the shortest total line length. It runs only when at least one sword has CanBeDelete set,
    /// but then every non-null sword joins the tree.
    /// </summary>
    private void SwordLineUpdate()
    {
        List<GameObject> LineGather = new List<GameObject>();
        // FindAll returns a new list, so the removals here and inside Prim leave FastenSwordGather
        // untouched.
        List<GameObject> SwordGather = FastenSwordGather.FindAll(s => s != null);
        int Count = 0;
        for (int i = 0; i < SwordGather.Count; i++)
        {
            if (SwordGather[i] != null)
            {
                // Each sword must carry SwordLineDetect, since the GetComponent result is
                // dereferenced directly.
                if (SwordGather[i].GetComponent<SwordLineDetect>().CanBeDelete)
                {
                    Count++;
                }
            }
        }
        if (Count != 0)
        {
            // Prim's algorithm is seeded with the first sword in the list that has not been
            // destroyed. Each pass adds one edge, so n swords give n-1 edges. For example, 5 swords
            // give 4 slots, and the refill below pads the list back to 29.
            LineGather.Add(SwordGather[0]);
            SwordGather.Remove(SwordGather[0]);
            // The list is cleared only when rebuilding; with no qualifying sword, last frame's
            // slots remain.
            PlayerConst.LinePointArray.Clear();
            Prim(0, LineGather, SwordGather);
            while (PlayerConst.LinePointArray.Count < 29)
            {
                PlayerConst.LinePointArray.Add(null);
            }
        }
    }
    /// <summary>
    /// Each call scans every tree-to-remaining pair, records the cheapest as one LineDrawPoints,
    /// moves that sword into the tree and recurses. Recursion depth equals the number of swords,
    /// and on equal distances the first pair found wins.
    /// </summary>
    private void Prim(int index, List<GameObject> LineGather, List<GameObject> SwordGather)
    {
        // Stops once every sword is in the tree.
        if (SwordGather.Count == 0)
        {
            return;
        }
        float shortDistance = 99999f;
        GameObject startSword = null;
        GameObject endSword = null;
        // For swords at x = 0, 5 and 1 seeded with 0, the first pass links 0–1 (distance 1) and
        // the second links 1–5 (distance 4).
        for (int i = 0; i < LineGather.Count; i++)
        {
            for (int j = 0; j < SwordGather.Count; j++)
            {
                float distance = Vector3.Distance(LineGather[i].transform.position, SwordGather[j].transform.position);
                if (distance < shortDistance)
                {
                    shortDistance = distance;
                    startSword = LineGather[i];
                    endSword = SwordGather[j];
                }
            }
        }
        // The slot order follows the order edges were added, which is the order Update maps to
        // LineRenderers.
        PlayerConst.LinePointArray.Add(new PlayerConst.LineDrawPoints(startSword, endSword));
        index++;
        LineGather.Add(endSword);
        SwordGather.Remove(endSword);
        Prim(index, LineGather, SwordGather);
    }

    /// <summary>
    /// Activates the event's object before posting the event on it; a null event is ignored.
    /// </summary>
    public void RYL_HandleEvent(AkEvent akevent)
    {
        if (akevent != null)
        {
            akevent.gameObject.SetActive(true);
            akevent.HandleEvent(akevent.gameObject);
        }
    }

    /// <summary>
    /// Stops the event with a 200 transition duration on a linear curve, then deactivates its
    /// object; a null event is ignored.
    /// </summary>
    public void RYL_Stop(AkEvent akevent)
    {
        if (akevent != null)
        {
            akevent.Stop(200, AkCurveInterpolation.AkCurveInterpolation_Linear);
            akevent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the grounder weight, then runs its solver Update followed by Reset within the same
    /// call.
    /// </summary>
    public void GroundFBBIKUpdate(float weight)
    {
        GroundFBBIK.weight = weight;
        GroundFBBIK.solver.Update();
        GroundFBBIK.solver.Reset();
    }
}
