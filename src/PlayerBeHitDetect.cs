/*
 * Turns hit reports from bosses, enemies and traps into health loss and hurt or death reactions
 * for the player. Each public Be…HitCateGoryJudge method compares its category string with the
 * readonly state names below and runs the matching branch. A string that matches nothing does
 * nothing. A typical branch ignores the hit if less than InvincibleTime has passed since the last
 * accepted one, subtracts a per-attack amount from the curBlood float on the HitDetect PlayMaker
 * FSM, and starts vibration and camera shake. It then either sets IsDead or plays a knockback or
 * flinch. All methods share the timestamp lastTime, so an accepted hit of any kind delays hits of
 * every other kind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component keeps no health of its own. Current health and the death flag live on the
/// HitDetect FSM and are looked up by name on every access, so that FSM must define a float and a
/// bool with exactly the names held in NAME_CURBLOOD and NAME_ISDEAD. HitDetect, Vibrator and
/// CamShake are assigned in the inspector and are used without null checks in nearly every damage
/// branch.
/// </summary>
public class PlayerBeHitDetect : MonoBehaviour
{
    /// <summary>
    /// Labels one case per level, plus None and EnemyHit. The Judge methods below take their
    /// category as a string and match it against the readonly names further down, so a value of
    /// this enum does not choose a branch there.
    /// </summary>
    public enum BeHitCateGory
    {
        /// <summary>
        /// As the first member, None has the underlying value 0, which is what a field of this enum
        /// type holds until something assigns it.
        /// </summary>
        None,
        DarknessHit,//黑暗关卡被击中
        DragonHit,//飞龙关卡被击中
        FishHit,//鱼关卡被击中
        FlowerHit,//花关卡被击中
        GeminiHit,//双子关卡被击中
        GodHit,//神明关卡被击中
        SpiderHit,//蜘蛛关卡被击中
        WarriorHit,//战士关卡被击中
        EnemyHit,//敌人被击中
    }
    //预设体
    [SerializeField]
    private PlayMakerFSM HitDetect;
    [SerializeField]
    private ParticleGenerator ParticleGenerator;
    /// <summary>
    /// Activated by each instant-damage branch to start vibration. No code here sets it inactive
    /// again, and SetActive(true) on an object that is already active does not run its OnEnable a
    /// second time. Repeated hits therefore restart whatever it drives only if it has been
    /// deactivated in between. The four damage-over-time branches (dragonBake, fireworkBurn,
    /// houseBake, flowerGas) never activate it.
    /// </summary>
    [SerializeField]
    private GameObject Vibrator;
    /// <summary>
    /// Camera-shake object, switched on in the same branches as Vibrator and under the same rule:
    /// activating an object that is already active has no further effect.
    /// </summary>
    [SerializeField]
    private GameObject CamShake;
    /// <summary>
    /// Damage for the coreCrash hit in BeWarriorHitCateGoryJudge. Unlike the values in the region
    /// below, it has no initialiser, so it is 0 until a value is set in the inspector.
    /// </summary>
    [SerializeField]
    private float coreCrashBlood;//核心崩飞血量

    //CD相关
    private float lastTime, currentTime;
    /// <summary>
    /// Timestamps for the cough event. The damage-over-time branches store realtimeSinceStartup
    /// here and fire AkEventGather[30] only when at least CoughTime has passed since lastCoughTime.
    /// Because lastCoughTime starts at 0, the first tick after the game has run for CoughTime
    /// seconds fires it at once. All four such branches share these fields, so gas, fire and heat
    /// together never fire the event closer than CoughTime apart.
    /// </summary>
    private float lastCoughTime, currentCoughTime;
    [SerializeField]
    private float InvincibleTime = 1.5f;//无敌时间
    [SerializeField]
    private float VenenationTime = 0.25f;//伤害流逝时间
    [SerializeField]
    private float CoughTime = 2f;//咳嗽时间

    #region 掉血数值
    /// <summary>
    /// Every value in this region is subtracted directly from the FSM's curBlood. Instant attacks
    /// subtract it once per accepted hit; dragonBake, fireworkBurn, houseBake and flowerGas
    /// multiply it by VenenationTime on each tick. The initialisers are only defaults: a value
    /// serialized on the object in a scene or prefab takes precedence over them.
    /// </summary>
    [Space(20f)]
    [Header("掉血数值")]
    //Boss掉血数值
    [SerializeField]
    private float AwakeBlood = 200f;//觉醒攻击掉血数值
    //战士关卡掉血数值
    [SerializeField]
    private float giantDashBlood = 40f;//巨人地面冲撞
    /// <summary>
    /// Giant missile damage. Because of the 1.5 s cooldown, back-to-back missiles can remove at
    /// most 20 per 1.5 s, however many of them connect.
    /// </summary>
    [SerializeField]
    private float farMissileBlood = 20f;//巨人远程导弹掉血数值
    /// <summary>
    /// Smallest giant value. A player with 5 or less dies from one shot, because the death test is
    /// curBlood &lt;= 0 and 5 − 5 = 0 counts as dead.
    /// </summary>
    [SerializeField]
    private float farShootBlood = 5f;//巨人远程射击掉血数值
    [SerializeField]
    private float closeRotateBlood = 20f;//巨人近战旋转掉血数值
    /// <summary>
    /// Same default as giantDashBlood. Both feed branches that knock the player back, while
    /// closeHack, farMissile, closeRotate and farShoot only play a flinch.
    /// </summary>
    [SerializeField]
    private float giantHammerBlood = 40f;//巨人砸地
    [SerializeField]
    private float closeHackBlood = 8f;//巨人近战竖劈掉血数值
    //蜘蛛关卡掉血数值
    [SerializeField]
    private float spiderBiteBlood = 50f;//蜘蛛撕咬掉血数值
    /// <summary>
    /// Light-reaction damage: the trackingBullet branch flinches the player with DieState 1 and
    /// applies no knockback.
    /// </summary>
    [SerializeField]
    private float trackingBulletBlood = 15f;//蜘蛛跟踪弹
    /// <summary>
    /// At 99, a player with 99 or less left dies on one touch, while a player at 100 keeps 1. A
    /// surviving player only gets an event: the spineTrap branch sets no animation, knockback or
    /// InvincibleReveal.
    /// </summary>
    [SerializeField]
    private float spineTrapBlood = 99f;//蜘蛛尖刺陷阱
    //双子关卡掉血数值
    [SerializeField]
    private float doubleBulletBlood = 20f;//双子子弹掉血数值
    /// <summary>
    /// doubleSaw knocks the player back, while doubleBullet (above) only causes a flinch.
    /// </summary>
    [SerializeField]
    private float doubleSawBlood = 40f;//双子锯条掉血数值
    //黑暗关卡掉血数值
    [SerializeField]
    private float onePingPangBlood = 20f;//黑暗一阶段乒乓球
    /// <summary>
    /// The stage-one dark values (onePingPang, oneCover, oneLimit) feed branches that, on a
    /// survivable hit, push the white boss instead of the player.
    /// </summary>
    [SerializeField]
    private float oneCoverBlood = 50f;//黑暗一阶段保护罩
    [SerializeField]
    private float oneLimitBlood = 20f;//黑暗一阶段限制边界球
    /// <summary>
    /// From stage two on, the dark branches use the ordinary knockback on the player and no longer
    /// involve the white boss.
    /// </summary>
    [SerializeField]
    private float twoPingPangBlood= 25f;//黑暗二阶段乒乓球
    [SerializeField]
    private float twoCoverBlood = 10f;//黑暗二阶段保护罩
    [SerializeField]
    private float twoTeleportBlood = 50f;//黑暗二阶段瞬移攻击
    [SerializeField]
    private float threePingPangBlood = 20f;//黑暗三阶段乒乓球
    [SerializeField]
    private float threeCoverBlood = 5f;//黑暗三阶段保护罩
    /// <summary>
    /// At 2 per hit with the shared 1.5 s cooldown, this attack removes at most 2 health every 1.5
    /// s.
    /// </summary>
    [SerializeField]
    private float fourPingPangBlood = 2f;//黑暗四阶段乒乓球
    //鱼关卡掉血数值
    [SerializeField]
    private float collideBlood = 20f;//被撞击掉血
    /// <summary>
    /// fireRing and fireSphere fire AkEventGather[7] as soon as the hit is accepted, before the
    /// death check. Their survivable branch adds no second event.
    /// </summary>
    [SerializeField]
    private float fireRingBlood = 20f;//火环攻击
    [SerializeField]
    private float fireSphereBlood = 20f;//火球攻击
    //神明关卡掉血数值
    [SerializeField]
    private float BuddhaRayBlood = 37f;//大佛激光攻击
    /// <summary>
    /// Both god-level attacks default to 37 and use the same knockback branch, so three accepted
    /// hits remove 111.
    /// </summary>
    [SerializeField]
    private float BuddhaHammerBlood = 37f;//大佛锤子攻击
    //飞龙关卡掉血数值
    [SerializeField]
    private float platformPressBlood = 10f;//平台压扁受到伤害
    /// <summary>
    /// Platform crush damage, used by a knockback branch even though the crush comes from the level
    /// rather than the dragon.
    /// </summary>
    [SerializeField]
    private float dragonblastBlood = 30f;//飞龙气浪受到伤害
    /// <summary>
    /// A per-second rate, not a per-hit amount: the dragonBake branch subtracts 10 × VenenationTime
    /// = 2.5 on each tick.
    /// </summary>
    [SerializeField]
    private float dragonBakeBlood = 10f;//飞龙烧烤受到伤害
    //战士关卡掉血数值
    [SerializeField]
    private float axeSweepBlood = 15f;//斧子横扫掉血
    /// <summary>
    /// All four axe values feed identical knockback branches; only the amount differs.
    /// </summary>
    [SerializeField]
    private float axeHackBlood = 30f;//斧子竖劈掉血
    [SerializeField]
    private float axeCutBlood = 20f;//斧子割掉血
    [SerializeField]
    private float axeThrowBlood = 30f;//斧子投掷掉血
    /// <summary>
    /// A per-second rate: 10 × 0.25 = 2.5 per tick while the burn keeps being reported.
    /// </summary>
    [SerializeField]
    private float fireworkBurnBlood = 10f;//烟花烧掉血
    /// <summary>
    /// 5 × 0.25 = 1.25 per tick. A player at 20 reaches 0 on the 16th tick, about 4 s of steady
    /// exposure.
    /// </summary>
    [SerializeField]
    private float houseBakeBlood = 5f;//房子烘烤掉血
    //花关卡掉血数值
    [SerializeField]
    private float flowerSitBlood = 50f;//大花坐掉血
    /// <summary>
    /// Used by a knockback branch; at 40, two sweeps remove 80.
    /// </summary>
    [SerializeField]
    private float flowerSweepBlood = 40f;//大花横扫掉血
    /// <summary>
    /// A per-second rate for the gas: 10 × 0.25 = 2.5 per tick.
    /// </summary>
    [SerializeField]
    private float flowerGasBlood = 10f;//大花毒气掉血
    #endregion

    /// <summary>
    /// These hashes are computed once per instance from the animator parameter names. The player's
    /// Animator Controller must define int parameters PlayerState and DieState and triggers Beaten
    /// and Separate with exactly these names. Otherwise the SetInteger and SetTrigger calls do
    /// nothing except log a warning.
    /// </summary>
    private readonly int HASH_PLAYERSTATE = Animator.StringToHash("PlayerState");
    private readonly int HASH_DIESTATE = Animator.StringToHash("DieState");
    private readonly int HASH_BEATEN = Animator.StringToHash("Beaten");
    /// <summary>
    /// Separate is fired instead of Beaten only in the stage-one dark deaths and in the activate
    /// branch. In each case the player has already been detached from its parent.
    /// </summary>
    private readonly int HASH_SEPARATE = Animator.StringToHash("Separate");
    /// <summary>
    /// These two hashes are used on the white boss's own Animator, which must have triggers named
    /// die and beaten, in lower case.
    /// </summary>
    private readonly int HASH_WHITEBOSSDIE = Animator.StringToHash("die");
    private readonly int HASH_WHITEBOSSBEATEN = Animator.StringToHash("beaten");

    /// <summary>
    /// Name of the FSM float that holds current health. Every damage branch reads it twice: once to
    /// subtract and once to test for death.
    /// </summary>
    private readonly string NAME_CURBLOOD = "curBlood";
    /// <summary>
    /// Name of the FSM bool that branches set to true on death. Nothing in this class sets it back
    /// to false.
    /// </summary>
    private readonly string NAME_ISDEAD = "IsDead";

    private readonly string NAME_AWAKEENEMY = "AwakeEnemy";
    private readonly string NAME_FSM = "FSM";
    private readonly string NAME_AWAKEDEAD = "觉醒死亡";
    private readonly string NAME_WHITEBOSS = "WhiteBoss";

    /// <summary>
    /// Names of children under StoreLight whose ParticleSystems the SpiderSilk branch stops.
    /// transform.Find returns null when a child is missing, and the GetComponent call that follows
    /// would then throw.
    /// </summary>
    private readonly string NAME_PARTICLELIGHT = "ParticleLight";
    private readonly string NAME_STOREPARTICLE = "StoreParticle";

    #region 进入状态
    //觉醒Boss
    public readonly string awakePrepare = "被觉醒准备";
    /// <summary>
    /// The state names are public readonly instance strings, so callers read them from this
    /// component and pass them back as the category. Matching uses ordinary string equality, so any
    /// other text, even one differing by a single character, reaches no branch. The three awakening
    /// names form a sequence handled by BeEnemyHitCateGoryJudge.
    /// </summary>
    public readonly string awakeAttack = "被觉醒攻击";
    public readonly string awakeBreak = "被觉醒中断";

    //战士
    public readonly string giantDash = "被巨人冲撞";

    public readonly string giantHammer = "被巨人砸地";

    public readonly string closeHack = "被近战竖劈";

    public readonly string farMissile = "被远程导弹";

    public readonly string closeRotate = "被近战旋转";

    public readonly string farShoot = "被远程射击";
    //蜘蛛
    public readonly string trackingBullet = "跟踪弹";

    /// <summary>
    /// Of SpiderSilk, cutBreak, bitePrepare, biteBegin and biteEnd, only biteBegin deals damage.
    /// cutBreak and biteEnd undo the lock and the loss of control that SpiderSilk and bitePrepare
    /// apply.
    /// </summary>
    public readonly string SpiderSilk = "蜘蛛丝";
    public readonly string cutBreak = "被砍断";

    /// <summary>
    /// The expected order is bitePrepare, then biteBegin, then biteEnd: the first disables control
    /// and only the last restores it.
    /// </summary>
    public readonly string bitePrepare = "被咬准备";
    public readonly string biteBegin = "被咬开始";
    public readonly string biteEnd = "被咬结束";

    /// <summary>
    /// Handled by BeItemHitCateGoryJudge, not by the spider method, even though it sits in this
    /// group.
    /// </summary>
    public readonly string spineTrap = "尖刺陷阱";
    //双子
    public readonly string doubleSaw = "被双子锯";

    public readonly string doubleBullet = "被双子子弹";
    //黑暗
    public readonly string onePingPang = "被一阶段乒乓球攻击";
    public readonly string oneCover = "被一阶段保护罩攻击";
    public readonly string oneLimit = "被一阶段限制边界球攻击";

    public readonly string twoPingPang = "被二阶段乒乓球攻击";
    public readonly string twoCover = "被二阶段保护罩攻击";
    public readonly string twoTeleport = "被二阶段瞬移砍攻击";

    public readonly string threePingPang = "被三阶段乒乓球攻击";
    public readonly string threeCover = "被三阶段保护罩攻击";

    public readonly string fourPingPang = "被四阶段乒乓球攻击";

    /// <summary>
    /// pause and activate deal no damage. pause switches off the white boss's control script;
    /// activate starts the boss's die animation and separates the player from it.
    /// </summary>
    public readonly string pause = "定";
    public readonly string activate = "散";

    //鱼
    public readonly string collide = "被撞";

    public readonly string fireRing = "被火环击中";
    public readonly string fireSphere = "被火球击中";
    //神明
    public readonly string BuddhaRay = "被大佛激光";
    public readonly string BuddhaHammer = "被大佛锤";
    //飞龙
    public readonly string platformPress = "被平台压";

    public readonly string dragonblast = "被飞龙气浪";
    public readonly string dragonBake = "被飞龙烧烤";
    //战士
    public readonly string axeSweep = "被斧子横扫";
    public readonly string axeHack = "被斧子竖劈";
    public readonly string axeCut = "被斧子割";
    public readonly string axeThrow = "被斧子投掷";

    /// <summary>
    /// Handled in BeWarriorHitCateGoryJudge, using the damage in coreCrashBlood.
    /// </summary>
    public readonly string coreCrash = "被核心崩飞";

    /// <summary>
    /// fireworkBurn and houseBake are the warrior level's damage-over-time cases, gated by
    /// VenenationTime instead of InvincibleTime.
    /// </summary>
    public readonly string fireworkBurn = "被烟花烧";
    public readonly string houseBake = "被房子烘烤";
    //花
    public readonly string flowerSit = "被大花坐";

    public readonly string flowerSweep = "被大花横扫";
    /// <summary>
    /// The flower level's damage-over-time case. It shares the cough timer with the dragon and
    /// warrior damage-over-time cases.
    /// </summary>
    public readonly string flowerGas = "被大花毒气";
    #endregion

    #region BeHitCategory集合判断

    /// <summary>
    /// Entry point for the boss-awakening sequence and the giant's attacks. The direction argument
    /// is the knockback velocity in the heavy-hit branches, and on a fatal hit the direction
    /// DieState turns the player toward (PlayerConst.rComeForward).
    /// </summary>
    public void BeEnemyHitCateGoryJudge(string category, Vector3 direction)
    {
        #region 觉醒Boss
        // Preparation phase: freezes the player without damage or cooldown. Input and physics are
        // switched off, then velocity is zeroed so that no momentum carries over; awakeBreak
        // reverses the first two.
        if (category == awakePrepare)
        {
            Debug.Log("觉醒准备");
            Const.PlayerDisableControl();
            Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
            Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = Vector3.zero;
        }
        else if (category == awakeAttack)
        {
            Debug.Log("觉醒攻击");
            // Skips the cooldown and leaves lastTime unchanged, so this hit lands even during
            // invincibility and does not delay later hits. No death check follows, so health may
            // go below zero here; IsDead is set four seconds later by AwakeCoroutine.
            HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= AwakeBlood;
            // PlayerState 5 and DieState 3 are both set before the Beaten trigger, so they are
            // already in place when the controller evaluates transitions on that trigger.
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 5);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 3);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
            // Vibration and shake start here too, even though this hit has no cooldown.
            Vibrator.SetActive(true);
            CamShake.SetActive(true);
            Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
            // Each awakeAttack starts its own AwakeCoroutine, so two calls subtract 2 × 200 = 400
            // and run two timers.
            StartCoroutine(AwakeCoroutine());
        }
        else if (category == awakeBreak)
        {
            // Ends the awakening without damage: the shared rCanBeHit flag is cleared, and input,
            // physics and PlayerState 1 are restored.
            PlayerConst.rCanBeHit = false;
            Const.PlayerEnableControl();
            Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
            Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
        }
        #endregion

        #region 战士敌人
        else if (category == giantDash)
        {
            // Cooldown gate used by most branches. currentTime is the real time now and lastTime
            // is when the last hit was accepted, by any branch. If fewer than InvincibleTime
            // seconds separate them, the whole hit, damage included, is dropped without any
            // effect.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                // The subtraction is not clamped, so health can go negative. At 30, a 40-damage
                // dash leaves −10, which the <= 0 test below treats as death.
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= giantDashBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                // Health is read back from the FSM after the subtraction, and exactly 0 counts as
                // dead.
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    // Fatal path: DieState 5 with the Beaten trigger, then the FSM's IsDead flag
                    // and AkEventGather[34]. No knockback velocity is applied and InvincibleReveal
                    // is not called.
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    // Survivable heavy hit: DieState 2, Beaten, then PlayerState 1. Velocity is
                    // overwritten with direction, and a VelocityChange of 13 downward is then
                    // added. A direction of (5, 8, 0) therefore comes out near (5, −5, 0) after
                    // the next physics step.
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    // InvincibleReveal gets the same InvincibleTime as the gate above, keeping its
                    // duration in step with the cooldown.
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    // Throughout this class, AkEventGather[37] follows survivable heavy hits, [7]
                    // follows light hits and [34] follows every fatal hit.
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);

                }
            }
        }
        else if (category == giantHammer)
        {
            // Same flow as giantDash, using giantHammerBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= giantHammerBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }
        }
        else if (category == closeHack)
        {
            // Light hit. The survivable branch flinches with DieState 1, leaves velocity untouched
            // and fires AkEventGather[7] instead of [37]. Example: at 50 health, the 8 damage
            // leaves 42.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= closeHackBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[7]);
                }
            }

        }
        else if (category == farMissile)
        {
            // Light hit like closeHack, using farMissileBlood; at 20 health, one missile is fatal.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= farMissileBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[7]);

                }
            }
        }
        else if (category == closeRotate)
        {
            // Light hit like closeHack, using closeRotateBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= closeRotateBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[7]);
                }
            }
        }
        else if (category == farShoot)
        {
            // Light hit like closeHack, using farShootBlood. At the default 5 it takes many shots,
            // each at least InvincibleTime apart.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= farShootBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[7]);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Handles environmental hazards. spineTrap is its only category, and the direction argument is
    /// used only as the facing on death.
    /// </summary>
    public void BeItemHitCateGoryJudge(string category, Vector3 direction)
    {
        #region 陷阱
        // Shares lastTime with enemy hits, so a trap touched within InvincibleTime of any accepted
        // hit deals nothing.
        if (category == spineTrap)
        {
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= spineTrapBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    // A survivable trap hit only fires this event: there is no animation, no
                    // knockback and no InvincibleReveal.
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Spider level. Tracking bullets deal light hits, silk locks and unlocks the player, and the
    /// bite is a three-step sequence in which only biteBegin deals damage.
    /// </summary>
    public void BeSpiderHitCateGoryJudge(string category, Vector3 direction)
    {
        #region 蜘蛛敌人
        // Light hit, same flow as closeHack, using trackingBulletBlood.
        if (category == trackingBullet)
        {
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= trackingBulletBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[7]);
                }
            }
        }
        else if (category == SpiderSilk)
        {
            // Silk capture, with no damage and no cooldown. It stops AkEventGather[6] and the two
            // StoreLight particle systems, then locks the player through PlayerBeLock.
            Const.playerGlobalVariableAgent.RYL_Stop(Const.playerGlobalVariableAgent.AkEventGather[6]);

            Const.playerGlobalVariableAgent.StoreLight.transform.Find(NAME_PARTICLELIGHT).GetComponent<ParticleSystem>().Stop();
            Const.playerGlobalVariableAgent.StoreLight.transform.Find(NAME_STOREPARTICLE).GetComponent<ParticleSystem>().Stop();
            Const.playerGlobalVariableAgent.PlayerBeLock();

            // When HasSword is true the sword object is shown; when it is false the sword is left
            // as it is.
            if (Const.playerGlobalVariableAgent.HasSword)
            {
                Const.playerGlobalVariableAgent.PlayerSword.gameObject.SetActive(true);
            }
        }
        else if (category == cutBreak)
        {
            // Frees the player from silk. The rotation is rebuilt from its quaternion y and w
            // parts with x and z set to zero, which removes tilt. A rotation purely about the up
            // axis passes through unchanged.
            Const.playerGlobalVariableAgent.PlayerBeUnlock();
            Const.player.transform.rotation = new Quaternion(0, Const.player.transform.rotation.y, 0, Const.player.transform.rotation.w);
        }
        else if (category == bitePrepare)
        {
            // Only disables input. There is no damage and no cooldown, and control returns in
            // biteEnd.
            Const.PlayerDisableControl();

        }
        else if (category == biteBegin)
        {
            // Bite damage. Unlike the other branches, the hurt animation (DieState 4), PlayerState
            // 1 and InvincibleReveal come before the death check, so they also run on a fatal
            // bite. The fatal path then adds IsDead and AkEventGather[34] without setting DieState
            // 5.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= spiderBiteBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 4);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);

                }
            }
        }
        else if (category == biteEnd)
        {
            // Ends the bite. It unlocks the player, restores input, removes tilt from the rotation
            // as cutBreak does, and adds a downward velocity change of 16.
            Const.playerGlobalVariableAgent.PlayerBeUnlock();
            Const.PlayerEnableControl();
            Const.player.transform.rotation = new Quaternion(0, Const.player.transform.rotation.y, 0, Const.player.transform.rotation.w);
            Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 16, ForceMode.VelocityChange);
        }
        #endregion
    }
    /// <summary>
    /// Gemini level: the saw knocks the player back and the bullet only causes a flinch.
    /// </summary>
    public void BeDoubleHitCateGoryJudge(string category, Vector3 direction)
    {
        #region 双子敌人
        // Heavy hit using doubleSawBlood, same flow as giantDash.
        if (category == doubleSaw)
        {
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= doubleSawBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);

                }
            }

        }

        else if (category == doubleBullet)
        {
            // Light hit using doubleBulletBlood, same flow as closeHack.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= doubleBulletBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[7]);
                }
            }

        }
        #endregion
    }
    /// <summary>
    /// Dark level, in stages. Stage-one attacks act on the white boss object found by tag. On
    /// death, the boss plays die and the player separates from it; otherwise the boss, not the
    /// player, is knocked back with direction as its velocity. Later stages use the plain knockback
    /// on the player, and pause and activate only drive the boss.
    /// </summary>
    public void BeDarkHitCateGoryJudge(string category, Vector3 direction)
    {
        #region 黑暗吾
        // AkEventGather[28] fires on every accepted hit before the death check, so it also
        // accompanies the fatal one.
        if (category == onePingPang)
        {
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= onePingPangBlood;
                lastTime = Time.realtimeSinceStartup;
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[28]);
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    // The player is unparented before the Separate trigger, so it stops following
                    // the boss's transform. FindGameObjectWithTag returns null when no object
                    // carries the WhiteBoss tag, and the boss calls that follow would then throw.
                    Const.player.transform.parent = null;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_SEPARATE);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    GameObject whiteBoss1 = GameObject.FindGameObjectWithTag("WhiteBoss");
                    whiteBoss1.GetComponent<Animator>().SetTrigger(HASH_WHITEBOSSDIE);
                    whiteBoss1.GetComponent<PlayerWhiteBossControl>().enabled = false;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    // Survivable stage-one hit; the player's animator is not touched. The boss's
                    // beaten particle is hidden and shown again, its control script is switched
                    // off, it plays beaten and receives direction as its velocity.
                    // WhiteBossCoroutine switches the script back on 0.6 s later.
                    GameObject whiteBoss2 = GameObject.FindGameObjectWithTag("WhiteBoss");
                    whiteBoss2.GetComponent<PlayerWhiteBossControl>().HideBeatenParticle();
                    whiteBoss2.GetComponent<PlayerWhiteBossControl>().DisplayBeatenParticle();
                    whiteBoss2.GetComponent<PlayerWhiteBossControl>().enabled = false;
                    whiteBoss2.GetComponent<Animator>().SetTrigger(HASH_WHITEBOSSBEATEN);
                    whiteBoss2.GetComponent<Rigidbody>().velocity = direction;
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    // With the default 1.5 s cooldown, no second accepted hit can arrive before
                    // this 0.6 s coroutine ends. Two of these coroutines can only overlap if
                    // InvincibleTime is set below 0.6.
                    StartCoroutine(WhiteBossCoroutine());
                }
            }

        }
        else if (category == oneCover)
        {
            // Same as onePingPang, using oneCoverBlood and AkEventGather[29].
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= oneCoverBlood;
                lastTime = Time.realtimeSinceStartup;
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[29]);
                Vibrator.SetActive(true);
                CamShake.SetActive(true);

                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.player.transform.parent = null;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_SEPARATE);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    GameObject whiteBoss3 = GameObject.FindGameObjectWithTag("WhiteBoss");
                    whiteBoss3.GetComponent<Animator>().SetTrigger(HASH_WHITEBOSSDIE);
                    whiteBoss3.GetComponent<PlayerWhiteBossControl>().enabled = false;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    GameObject whiteBoss4 = GameObject.FindGameObjectWithTag("WhiteBoss");
                    whiteBoss4.GetComponent<PlayerWhiteBossControl>().HideBeatenParticle();
                    whiteBoss4.GetComponent<PlayerWhiteBossControl>().DisplayBeatenParticle();
                    whiteBoss4.GetComponent<PlayerWhiteBossControl>().enabled = false;
                    whiteBoss4.GetComponent<Animator>().SetTrigger(HASH_WHITEBOSSBEATEN);
                    whiteBoss4.GetComponent<Rigidbody>().velocity = direction;
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    StartCoroutine(WhiteBossCoroutine());
                }
            }

        }

        else if (category == oneLimit)
        {
            // Same as oneCover, using oneLimitBlood and the same event.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= oneLimitBlood;
                lastTime = Time.realtimeSinceStartup;
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[29]);
                Vibrator.SetActive(true);
                CamShake.SetActive(true);

                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.player.transform.parent = null;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_SEPARATE);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    GameObject whiteBoss5 = GameObject.FindGameObjectWithTag("WhiteBoss");
                    whiteBoss5.GetComponent<Animator>().SetTrigger(HASH_WHITEBOSSDIE);
                    whiteBoss5.GetComponent<PlayerWhiteBossControl>().enabled = false;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    GameObject whiteBoss6 = GameObject.FindGameObjectWithTag("WhiteBoss");
                    whiteBoss6.GetComponent<PlayerWhiteBossControl>().HideBeatenParticle();
                    whiteBoss6.GetComponent<PlayerWhiteBossControl>().DisplayBeatenParticle();
                    whiteBoss6.GetComponent<PlayerWhiteBossControl>().enabled = false;
                    whiteBoss6.GetComponent<Animator>().SetTrigger(HASH_WHITEBOSSBEATEN);
                    whiteBoss6.GetComponent<Rigidbody>().velocity = direction;
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    StartCoroutine(WhiteBossCoroutine());
                }
            }

        }
        else if (category == twoPingPang)
        {
            // From here on, the dark branches use the heavy knockback on the player and do not
            // touch the white boss.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= twoPingPangBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);


                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }

        else if (category == twoCover)
        {
            // Heavy hit using twoCoverBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= twoCoverBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }

        else if (category == twoTeleport)
        {
            // Heavy hit using twoTeleportBlood; at 50, it halves a player at 100.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= twoTeleportBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }

        else if (category == threePingPang)
        {
            // Heavy hit using threePingPangBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= threePingPangBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }

        else if (category == threeCover)
        {
            // Heavy hit using threeCoverBlood, 5 by default.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= threeCoverBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }
        else if (category == fourPingPang)
        {
            // Heavy hit using fourPingPangBlood, 2 by default.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= fourPingPangBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }
        else if (category == pause)
        {
            // Only disables the boss's control script, with no damage and no cooldown. Within this
            // class, only WhiteBossCoroutine sets that script back to enabled.
            GameObject whiteBoss2 = GameObject.FindGameObjectWithTag("WhiteBoss");
            whiteBoss2.GetComponent<PlayerWhiteBossControl>().enabled = false;
        }
        else if (category == activate)
        {

            // Starts the boss's die animation and separates the player from it, as the stage-one
            // fatal path does, but without damage, IsDead or the death event.
            GameObject whiteBoss2 = GameObject.FindGameObjectWithTag("WhiteBoss");
            whiteBoss2.GetComponent<Animator>().SetTrigger(HASH_WHITEBOSSDIE);
            Const.player.transform.parent = null;
            Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_SEPARATE);

        }
        #endregion
    }
    /// <summary>
    /// Fish level: three knockback attacks, with fireRing and fireSphere differing from collide in
    /// when their event fires.
    /// </summary>
    public void BeFishHitCateGoryJudge(string category, Vector3 direction)
    {
        #region 鱼
        // Heavy hit using collideBlood, same flow as giantDash.
        if (category == collide)
        {
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= collideBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }
        }

        else if (category == fireRing)
        {
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= fireRingBlood;
                lastTime = Time.realtimeSinceStartup;
                // The event fires before the death check, so it accompanies both outcomes; the
                // fatal path adds AkEventGather[34] on top.
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[7]);

                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    // Survivable path: the same knockback as collide, but with no second event.
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                }
            }
        }

        else if (category == fireSphere)
        {
            // Same as fireRing, using fireSphereBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= fireSphereBlood;
                lastTime = Time.realtimeSinceStartup;
                Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[7]);
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// God level: two knockback attacks with equal default damage.
    /// </summary>
    public void BeGodHitCateGoryJudge(string category, Vector3 direction)
    {
        #region 神明
        // Heavy hit using BuddhaRayBlood.
        if (category == BuddhaRay)
        {
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= BuddhaRayBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }
        else if (category == BuddhaHammer)
        {
            // Heavy hit using BuddhaHammerBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= BuddhaHammerBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }
        #endregion
    }
    /// <summary>
    /// Dragon level: two instant knockback hits and one damage-over-time case.
    /// </summary>
    public void BeDragonHitCateGoryJudge(string category, Vector3 direction)
    {
        #region 飞龙
        // Heavy hit using platformPressBlood.
        if (category == platformPress)
        {
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= platformPressBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }

        else if (category == dragonblast)
        {
            // Heavy hit using dragonblastBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= dragonblastBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }
        }
        else if (category == dragonBake)
        {
            // Damage over time. The gate is VenenationTime instead of InvincibleTime, but the
            // timestamp is the shared lastTime. A tick at time t therefore blocks instant hits
            // until t + 1.5, and an instant hit at t lets the next tick through at t + 0.25.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= VenenationTime)
            {
                // Scaled per tick: 10 × 0.25 = 2.5. If the caller reports the hit every frame,
                // this adds up to about 10 per second.
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= dragonBakeBlood * VenenationTime;
                lastTime = Time.realtimeSinceStartup;
                // currentCoughTime is only read when a damage tick is accepted, so cough events
                // can only fire together with a tick.
                currentCoughTime = Time.realtimeSinceStartup;
                if (currentCoughTime - lastCoughTime >= CoughTime)
                {
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[30]);
                    lastCoughTime = Time.realtimeSinceStartup;
                }

                // Only the fatal case reacts. Survivable ticks play no animation and trigger no
                // shake or vibration.
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Warrior level: four axe knockbacks, coreCrash, and two damage-over-time sources.
    /// </summary>
    public void BeWarriorHitCateGoryJudge(string category, Vector3 direction)
    {
        #region 战士
        if (category == axeSweep)
        {
            // Heavy hit using axeSweepBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= axeSweepBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }
        else if (category == axeHack)
        {
            // Heavy hit using axeHackBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= axeHackBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }
        else if (category == axeCut)
        {
            // Heavy hit using axeCutBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= axeCutBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }
        else if (category == axeThrow)
        {
            // Heavy hit using axeThrowBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= axeThrowBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }

        else if (category == coreCrash)
        {
            // Heavy hit using coreCrashBlood. That field has no default, so while it is 0 an
            // accepted hit still shakes, knocks back and restarts the cooldown without removing
            // health.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= coreCrashBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }
        }

        else if (category == fireworkBurn)
        {
            // Damage over time like dragonBake: fireworkBurnBlood × VenenationTime = 2.5 per tick.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= VenenationTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= fireworkBurnBlood * VenenationTime;
                lastTime = Time.realtimeSinceStartup;
                currentCoughTime = Time.realtimeSinceStartup;
                if (currentCoughTime - lastCoughTime >= CoughTime)
                {
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[30]);
                    lastCoughTime = Time.realtimeSinceStartup;
                }

                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
            }
        }
        else if (category == houseBake)
        {
            // houseBakeBlood × VenenationTime = 1.25 per tick, with the same shared lastTime and
            // cough timer as the other damage-over-time branches.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= VenenationTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= houseBakeBlood * VenenationTime;
                lastTime = Time.realtimeSinceStartup;
                currentCoughTime = Time.realtimeSinceStartup;
                if (currentCoughTime - lastCoughTime >= CoughTime)
                {
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[30]);
                    lastCoughTime = Time.realtimeSinceStartup;
                }
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
            }
        }
        #endregion
    }
    /// <summary>
    /// Flower level: two knockback hits and poison gas over time.
    /// </summary>
    public void BeFlowerHitCateGoryJudge(string category, Vector3 direction)
    {
        #region 花
        // Heavy hit using flowerSitBlood.
        if (category == flowerSit)
        {
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= flowerSitBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }

        else if (category == flowerSweep)
        {
            // Heavy hit using flowerSweepBlood.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= InvincibleTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= flowerSweepBlood;
                lastTime = Time.realtimeSinceStartup;
                Vibrator.SetActive(true);
                CamShake.SetActive(true);
                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
                else
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 2);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_PLAYERSTATE, 1);
                    Const.playerGlobalVariableAgent.PlayerRigidbody.velocity = direction;
                    Const.playerGlobalVariableAgent.PlayerRigidbody.AddForce(-Vector3.up * 13, ForceMode.VelocityChange);
                    Const.playerGlobalVariableAgent.InvincibleReveal(InvincibleTime);
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[37]);
                }
            }

        }
        else if (category == flowerGas)
        {
            // Gas damage over time at 10 × 0.25 = 2.5 per tick, sharing the cough timer with the
            // other damage-over-time branches.
            currentTime = Time.realtimeSinceStartup;
            if (currentTime - lastTime >= VenenationTime)
            {
                HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value -= flowerGasBlood * VenenationTime;
                lastTime = Time.realtimeSinceStartup;
                currentCoughTime = Time.realtimeSinceStartup;
                if (currentCoughTime - lastCoughTime >= CoughTime)
                {
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[30]);
                    lastCoughTime = Time.realtimeSinceStartup;
                }

                if (HitDetect.FsmVariables.GetFsmFloat(NAME_CURBLOOD).Value <= 0)
                {
                    //死掉了
                    PlayerConst.rComeForward = direction;
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetInteger(HASH_DIESTATE, 5);
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger(HASH_BEATEN);
                    HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
                    Const.playerGlobalVariableAgent.RYL_HandleEvent(Const.playerGlobalVariableAgent.AkEventGather[34]);
                }
            }
        }
        #endregion
    }
    #endregion

    #region 协程
    /// <summary>
    /// Delayed end of the awakening attack. After the wait it freezes the player's animation and
    /// sets IsDead, whatever the current health is.
    /// </summary>
    IEnumerator AwakeCoroutine()
    {
        // WaitForSeconds counts scaled game time, unlike the real-time cooldowns, so a changed
        // Time.timeScale stretches or shrinks this four-second delay.
        yield return new WaitForSeconds(4f);
        // Animator speed 0 holds playback on the current frame, and nothing in this class restores
        // it.
        Const.playerGlobalVariableAgent.PlayerAnimator.speed = 0;
        HitDetect.FsmVariables.GetFsmBool(NAME_ISDEAD).Value = true;
        Debug.Log("觉醒死亡");
    }

    /// <summary>
    /// Re-enables the white boss's control script after a survivable stage-one hit.
    /// </summary>
    IEnumerator WhiteBossCoroutine()
    {
        // 0.6 s of scaled game time, so a changed Time.timeScale changes the real delay.
        yield return new WaitForSeconds(0.6f);
        // The boss is found again by tag instead of being passed in. If it is gone by then,
        // FindGameObjectWithTag returns null and the next line throws.
        GameObject whiteBoss = GameObject.FindGameObjectWithTag("WhiteBoss");
        whiteBoss.GetComponent<PlayerWhiteBossControl>().enabled = true;
    }
    #endregion
}
