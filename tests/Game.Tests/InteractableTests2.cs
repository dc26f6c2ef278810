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
}
