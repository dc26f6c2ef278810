using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;
using static PlayerScene;

/// Sword, light sword, bow, lock-on, hits, damage and death, run through the game's behaviours on the player.
public class CombatTests : FrameTest
{
    static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));

    static PlayerRig Player(System.Action<PlayerRig> configure = null)
    {
        Floor();
        var rig = CombatScene.Build(default, configure);
        RunFor(0.3f);
        return rig;
    }

    static void Press(string button, float hold = 0.1f) { Button(button, true); RunFor(hold); Button(button, false); }
    static void StepUntil(System.Func<bool> done, float seconds = 3f) { float end = Time.time + seconds; while (!done() && Time.time < end) Engine.Step(); }
    static int Energy(PlayerRig rig, int value) => rig.Energy.FsmVariables.GetFsmInt("当前能量").Value = value;

    [Fact]
    public void TheSwordComboOpensTheHitBoxAndChainsTheSecondSwingOnAFreshPress()
    {
        var rig = Player();
        rig.Pgva.HasSword = true;
        bool touched = false;
        Press("XButton");
        for (int i = 0; i < 20; i++) { Engine.Step(); touched |= rig.Pgva.TouchAttackObject.activeSelf; }
        Assert.True(rig.InState("Attack1"), rig.Current);
        Assert.Equal(8, rig.PlayerState);
        Press("XButton");
        RunFor(0.4f);
        NoExceptions();
        Assert.True(touched);
        Assert.True(rig.InState("Attack2"), rig.Current);
    }

    [Fact]
    public void HoldingXChargesAndTheReleaseSpendsTheSword()
    {
        var rig = Player();
        rig.Pgva.HasSword = true;
        Button("XButton", true);
        StepUntil(() => rig.InState("StoreBegin"));
        Assert.True(rig.Pgva.StoreLight.activeSelf);
        RunFor(0.7f);
        Assert.True(rig.Pgva.VibratorGather[1].activeSelf);
        Button("XButton", false);
        StepUntil(() => rig.InState("StoreEnd"), 0.5f);
        NoExceptions();
        Assert.True(rig.Pgva.StoreAttack.activeSelf);
        Assert.False(rig.Pgva.HasSword);
        Assert.False(rig.Pgva.PlayerSword.gameObject.activeSelf);
    }

    [Fact]
    public void PressingYWithEnoughEnergySummonsTheLightSwordAndGlowsTheArmOverASecond()
    {
        var rig = Player();
        RunFor(1f);
        Energy(rig, 10);
        rig.Pgva.PlayerSword.gameObject.SetActive(false);
        Press("YButton");
        RunFor(0.4f);
        var arm = ((Transform)typeof(ArmShineControl).GetField("Material1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(rig.Pgva.ArmShineControl)).GetComponent<Renderer>();
        float glow = arm.materials[0].GetColor("_EmissionColor").r;
        Assert.InRange(glow, 0.1f, 1.1f);
        StepUntil(() => rig.Pgva.HasSword, 2f);
        NoExceptions();
        Assert.True(rig.Pgva.HasSword);
        Assert.True(rig.Pgva.PlayerSword.gameObject.activeSelf);
        Assert.True(rig.Pgva.PlayerSwordLineDetect.gameObject.activeSelf);
        Assert.Equal("光剑减能", rig.Energy.ActiveStateName);
    }

    [Fact]
    public void WithoutEnoughEnergyTheSummonLoosensAndNoSwordAppears()
    {
        var rig = Player();
        Energy(rig, 4);
        Press("YButton");
        RunFor(1.5f);
        NoExceptions();
        Assert.False(rig.Pgva.HasSword);
        Assert.Equal("Idle", rig.Energy.ActiveStateName);
        Assert.Equal(0f, rig.Animator.GetLayerWeight((int)PlayerConst.PlayerLayer.WriteHand));
    }
}

public class CombatPlantTests : FrameTest
{
    static PlayerRig Armed()
    {
        Floor();
        var rig = CombatScene.Build();
        RunFor(0.3f);
        rig.Pgva.HasSword = true;
        return rig;
    }
    static PlayMakerFSM PlantedFsm() => Object.FindObjectsOfType<PlayMakerFSM>().Single(f => f.FsmName == "爆炸光剑");

    [Fact]
    public void YInFrontOfAWallPlantsAPooledSwordInItAndTellsTheWall()
    {
        var wall = Ground(new Vector3(0, 2, 0.8f), new Vector3(2, 2, 0.2f), 0, "Wall");
        CombatScene.Receiver(wall, "FSM", "Stick");
        var rig = Armed();
        Button("YButton", true); RunFor(0.1f); Button("YButton", false);
        RunFor(0.9f);
        var sword = PlantedFsm();
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.Equal("ColliderSelect", sword.ActiveStateName);
        Assert.True(sword.FsmVariables.GetFsmBool("可插面前").Value);
        Assert.Same(rig.Agent, sword.FsmVariables.GetFsmGameObject("GamePlayer").Value);
        Assert.Same(wall.transform, sword.FsmVariables.GetFsmGameObject("定位点").Value.transform.parent);
        Assert.Equal("Stick", wall.FindFSM("FSM").ActiveStateName);
        Assert.False(rig.Pgva.HasSword);
        Assert.Single(rig.Pgva.FastenSwordGather);
        Assert.Equal(1, rig.PlayerState);
    }

    [Fact]
    public void WithNoWallTheSwordGoesDownAndTheFsmGetsTheDownFlag()
    {
        var rig = Armed();
        Button("YButton", true); RunFor(0.1f); Button("YButton", false);
        RunFor(0.9f);
        var sword = PlantedFsm();
        Assert.Equal(4, rig.Animator.GetInteger("AttackState"));
        Assert.True(sword.FsmVariables.GetFsmBool("可插脚下").Value);
        Assert.False(sword.FsmVariables.GetFsmBool("可插面前").Value);
        Assert.True(Vector3.Distance(rig.Pgva.StickSwordPositions[1].position, sword.transform.parent.position) < 0.01f);
    }

    [Fact]
    public void PlantedSwordsAreLinkedByTheirSpanningTreeAndEachLinkIsDrawn()
    {
        var rig = Armed();
        var pool = Const.getPool(CombatScene.SwordPrefab);
        GameObject Sword(float x) => pool.FastInstantiate(new Vector3(x, 0, 2), Quaternion.identity);
        var a = Sword(0); var b = Sword(3); var c = Sword(1);
        RunFor(0.1f);
        var links = PlayerConst.LinePointArray.Where(l => l != null).Select(l => (l.LineStartPoint.transform.parent.gameObject, l.LineEndPoint.transform.parent.gameObject)).ToArray();
        Assert.Equal(new[] { (a, c), (c, b) }, links);
        Assert.Equal(29, PlayerConst.LinePointArray.Count);
        var draw = rig.Pgva.LineRenderers[0];
        Assert.True(draw.gameObject.activeSelf);
        var line = draw.GetComponent<LineRenderer>();
        Assert.Equal(new Vector3(1, 0, 2), line.GetPosition(1));
        Assert.Equal(0.01f + (1 - 1 / 5.05f) * 0.03f, line.widthMultiplier, 4);
        Assert.False(rig.Pgva.LineRenderers[2].gameObject.activeSelf);
    }

    [Fact]
    public void TheTwentyFirstSwordDetonatesTheOldest()
    {
        Armed();
        var pool = Const.getPool(CombatScene.SwordPrefab);
        var swords = Enumerable.Range(0, 21).Select(i => pool.FastInstantiate(new Vector3(i * 0.3f, 0, 2), Quaternion.identity)).ToArray();
        Assert.Equal("Destruct", swords[0].transform.Find("SwordDetect").gameObject.FindFSM("爆炸光剑").ActiveStateName);
        Assert.NotEqual("Destruct", swords[1].transform.Find("SwordDetect").gameObject.FindFSM("爆炸光剑").ActiveStateName);
    }
}

public class CombatBowTests : FrameTest
{
    [Fact]
    public void HoldingAndReleasingTheLeftTriggerDrawsAnArrowAndShootsItAtTheAimPoint()
    {
        Floor();
        Ground(new Vector3(0, 3, 10.5f), new Vector3(4, 3, 1), 0, "Target");
        var rig = CombatScene.Build();
        RunFor(0.3f);
        rig.Energy.FsmVariables.GetFsmInt("当前能量").Value = 10;
        Trigger("LeftTriggerAxis", 1);
        RunFor(0.6f);
        Assert.True(rig.InState("ArcheryBegin") || rig.InState("ArcheryDetect"), rig.Current);
        Assert.True(rig.Pgva.PlayerBow.gameObject.activeSelf);
        var arrow = PlayerGlobalVariableAgent.ArrowFSM;
        Assert.NotNull(arrow);
        RunFor(0.7f);
        Trigger("LeftTriggerAxis", 0);
        RunFor(0.2f);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.Equal("发射", arrow.ActiveStateName);
        Assert.Equal("光箭减能", rig.Energy.ActiveStateName);
        var aim = arrow.FsmVariables.GetFsmGameObject("目标点").Value;
        Assert.Equal("AimPoint", aim.name);
        Assert.Equal(10f, aim.transform.position.z, 3);
        Assert.Null(PlayerGlobalVariableAgent.ArrowFSM);
        RunFor(0.6f);
        Assert.False(rig.Pgva.PlayerBow.gameObject.activeSelf);
        Assert.True(rig.InState("Idle"), rig.Current);
    }
}

public class CombatLockTests : FrameTest
{
    [Fact]
    public void TheLeftTriggerLocksTheClosestEnemyAndLosingItEndsTheLock()
    {
        Floor();
        var enemy = CombatScene.Enemy(new Vector3(3, 0, 0));
        var far = CombatScene.Enemy(new Vector3(-4, 0, -0.5f), "Far");
        var rig = CombatScene.Build();
        RunFor(0.3f);
        rig.Pgva.HasSword = true;
        Assert.Equal(2, rig.Pgva.EnemyGroup.Count);
        Button("XButton", true); RunFor(0.1f); Button("XButton", false);
        Trigger("LeftTriggerAxis", 1); RunFor(0.1f); Trigger("LeftTriggerAxis", 0);
        Assert.True(rig.Pgva.LockState);
        Assert.Same(enemy.transform.Find("Body").gameObject, rig.Pgva.ClosedEnemy.gameObject);
        RunFor(1.2f);
        Assert.True(rig.InState("LockIdle"), rig.Current);
        Assert.Equal(15, rig.PlayerState);
        Assert.True(Vector3.Angle(rig.Root.transform.forward, Vector3.right) < 1f);
        enemy.SetActive(false); far.SetActive(false);
        RunFor(0.2f);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.False(rig.Pgva.LockState);
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.Equal(1f, rig.Animator.GetFloat("IdleLeg"));
    }
}
