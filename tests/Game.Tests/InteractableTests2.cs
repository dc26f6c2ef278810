using System.Linq;
using UnityEngine;
using Xunit;
using static MechanismScene;
using static PlayerScene;

/// Mechanisms the player uses (InteractiveChecker, the interactables, InteractiveAnimationPlay and
/// InterActiveEndControl) and aiming from a switch pillar, with the player built as a chapter scene holds it.
public class InteractableTests2 : FrameTest
{
    static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));

    static void Press(string button)
    {
        Button(button, true);
        Engine.Step(2);
        Button(button, false);
    }

    [Fact]
    public void ATimingButtonInReachShowsItsHintAndIsPressedWithB()
    {
        var rig = Player();
        var go = Mechanism("TimingButton", new Vector3(0.3f, 1, 0.9f), out var heard, "Triggered");
        var button = go.AddComponent<DelayedButton>();
        button.type = DelayedButton.Type.TimingButton;
        button.delayToReenable = 2f;
        button.playerPos = go.transform.Find("PlayerPos");
        RunFor(0.2f);
        Assert.Equal("X操作", Hint(out var source));
        Assert.Same(button, source);

        Press("BButton");
        Assert.Equal(new[] { "Triggered" }, heard);
        Assert.True(button.delaying);
        Assert.True(rig.Body.isKinematic);
        RunFor(0.3f);
        Assert.True(rig.InState("InstantPress"), rig.Current);
        Assert.Null(Hint(out _));
        Assert.Equal(button.playerPos.position, rig.Root.transform.position);
        Assert.Equal(Quaternion.LookRotation(button.playerPos.forward), rig.Root.transform.rotation);

        RunFor(1f);
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.False(rig.Body.isKinematic);
        Assert.False(rig.Capsule.isTrigger);
        Assert.False(rig.Pgva.GetDisableControl());
        RunFor(1f);
        Assert.False(button.delaying);
        Assert.Equal("X操作", Hint(out _));
        NoExceptions();
    }

    [Fact]
    public void AFanSwitchFlipsWithBAndItsPressRisesFromWhereItIs()
    {
        var rig = Player();
        var go = Mechanism("FanSwitch", new Vector3(0, 1, 0.9f), out var heard, "Original", "Altered");
        var fan = go.AddComponent<TwoWaySwitch>();
        fan.type = TwoWaySwitch.Type.BigFanSwitch;
        fan.playerPos = go.transform.Find("PlayerPos");
        var press = go.transform.Find("Press");
        var from = press.position;
        RunFor(0.2f);
        Assert.Same(fan, GameUI.instance.hintSource);

        Press("BButton");
        Assert.Equal(new[] { "Altered" }, heard);
        Assert.Null(Hint(out _));
        Assert.Equal((int)InteractiveState.BigFanClockwise_2, rig.Animator.GetInteger("InteractiveState"));
        while (press.position == from && Time.time < 2) Engine.Step();
        Assert.True(rig.InState("BigFanSwitchUp"), rig.Current);
        Assert.Equal(fan.playerPos.position, rig.Root.transform.position);
        var first = press.position - from;
        Assert.True(first.y > 0 && first.y < 0.09f && first.x == 0 && first.z == 0, first.ToString());
        RunFor(0.2f);
        Assert.Equal(from + Vector3.up * 0.09f, press.position);
        Assert.Equal(new[] { "Altered", "Original" }, heard);
        NoExceptions();
    }
}
