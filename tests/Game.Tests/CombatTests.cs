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
}
