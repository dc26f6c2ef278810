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
