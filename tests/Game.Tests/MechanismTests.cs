/*
 * Each test builds a player rig as a chapter scene holds it, puts one mechanism within reach, and
 * runs the frame engine for set spans of game time. It then checks the hint text the UI shows and
 * which component owns it, the events the mechanism sends into `heard`, and the player's animator
 * state, body flags and control flag. `Press` holds a button for two frames and then lets go, and
 * `Delayed` builds a `DelayedButton` mechanism of a given type. Every test ends by asserting that
 * the engine logged no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static MechanismScene;
using static PlayerScene;
using static InteractableScene;

/// Mechanisms the player uses (InteractiveChecker, the interactables, InteractiveAnimationPlay and
/// InterActiveEndControl) and aiming from a switch pillar, with the player built as a chapter scene holds it.
public class MechanismTests : FrameTest
{
    /// <summary>
    /// `Distinct` folds an exception that repeats every frame into one line, so the failure message
    /// stays short enough to read.
    /// </summary>
    static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));

    /// <summary>
    /// Holds the button down for two engine steps so the press is seen across a whole frame. No
    /// step follows the release, so the next `RunFor` or `Step` call is what sees the button go up.
    /// </summary>
    internal static void Press(string button)
    {
        Button(button, true);
        Engine.Step(2);
        Button(button, false);
    }

    [Fact]
    public void ATimingButtonInReachShowsItsHintAndIsPressedWithB()
    {
        var rig = Player();
        // Puts the button in front of the player and slightly to the right, so it is the nearest
        // mechanism in reach; `heard` collects the events it sends.
        var button = Delayed(DelayedButton.Type.TimingButton, new Vector3(0.3f, 1, 0.9f), out var heard);
        // A 2 s re-enable delay ends inside this test: 0.3 s + 1 s + 1 s after the press,
        // `delaying` has gone false.
        button.delayToReenable = 2f;
        RunFor(0.2f);
        // After 0.2 s the checker has found the button, and `Hint` returns both the text and the
        // component that asked for it.
        Assert.Equal("X操作", Hint(out var source));
        Assert.Same(button, source);

        Press("BButton");
        Assert.Equal(new[] { "Triggered" }, heard);
        Assert.True(button.delaying);
        // The body turns kinematic on the very frame of the press, before the animation places the
        // player on `playerPos`.
        Assert.True(rig.Body.isKinematic);
        RunFor(0.3f);
        Assert.True(rig.InState("InstantPress"), rig.Current);
        // The hint stays hidden while the press animation plays.
        Assert.Null(Hint(out _));
        // The player is snapped onto `playerPos` and turned to face its forward direction.
        Assert.Equal(button.playerPos.position, rig.Root.transform.position);
        Assert.Equal(Quaternion.LookRotation(button.playerPos.forward), rig.Root.transform.rotation);

        RunFor(1f);
        // About 1.3 s after the press the animation has gone back to Idle, and the body, the
        // capsule and player control are all restored.
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.False(rig.Body.isKinematic);
        Assert.False(rig.Capsule.isTrigger);
        Assert.False(rig.Pgva.GetDisableControl());
        RunFor(1f);
        // Once the delay runs out, the hint comes back, which shows the button can be used again.
        Assert.False(button.delaying);
        Assert.Equal("X操作", Hint(out _));
        NoExceptions();
    }

    [Fact]
    public void AFanSwitchFlipsWithBAndItsPressRisesFromWhereItIs()
    {
        var rig = Player();
        // A mechanism with two events; the first press sends "Altered", and later the switch sends
        // "Original".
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
        // The animator's `InteractiveState` integer takes the clockwise fan state on the same
        // frame the press is handled.
        Assert.Equal((int)InteractiveState.BigFanClockwise_2, rig.Animator.GetInteger("InteractiveState"));
        while (press.position == from && Time.time < 2) Engine.Step();
        Assert.True(rig.InState("BigFanSwitchUp"), rig.Current);
        Assert.Equal(fan.playerPos.position, rig.Root.transform.position);
        var first = press.position - from;
        // The first move is only part of the way up and only along y. That shows the press rises
        // smoothly from where it is, rather than jumping to its end.
        Assert.True(first.y > 0 && first.y < 0.09f && first.x == 0 && first.z == 0, first.ToString());
        RunFor(0.2f);
        // After 0.2 s more, the press rests exactly 0.09 above its start.
        Assert.Equal(from + Vector3.up * 0.09f, press.position);
        // By this point the switch has also sent its second event.
        Assert.Equal(new[] { "Altered", "Original" }, heard);
        NoExceptions();
    }

    /// <summary>
    /// Names the mechanism after the type and gives it a single "Triggered" event. It points
    /// `playerPos` at the PlayerPos child that `Mechanism` creates.
    /// </summary>
    static DelayedButton Delayed(DelayedButton.Type type, Vector3 pos, out System.Collections.Generic.List<string> heard)
    {
        var go = Mechanism(type.ToString(), pos, out heard, "Triggered");
        var button = go.AddComponent<DelayedButton>();
        button.type = type;
        button.playerPos = go.transform.Find("PlayerPos");
        return button;
    }

    [Fact]
    public void OpeningATreasureBoxTakesControlAndPausesWhileThePlayerAnimatesOn()
    {
        var rig = Player();
        var box = Delayed(DelayedButton.Type.TreasureBox, new Vector3(-0.3f, 1, 0.9f), out var heard);
        RunFor(0.2f);
        Press("BButton");
        Assert.Equal(new[] { "Triggered" }, heard);
        // Opening the box takes control away at once.
        Assert.True(rig.Pgva.GetDisableControl());
        // Steps at most 60 frames, waiting for the box to pause game time; the cap keeps a box
        // that never pauses from looping forever.
        for (int i = 0; i < 60 && Time.timeScale > 0; i++) Engine.Step();

        Assert.Equal(0f, Time.timeScale);
        // While `timeScale` is 0 the animator runs on unscaled time, so the opening animation
        // keeps playing during the pause.
        Assert.Equal(AnimatorUpdateMode.UnscaledTime, rig.Animator.updateMode);
        Assert.Equal(box.playerPos.position, rig.Root.transform.position);
        // After 120 paused frames the animation is back to Idle and control is returned.
        // `delaying` is still true because its timer runs on scaled time, which has stopped.
        Engine.Step(120);
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.Equal(AnimatorUpdateMode.AnimatePhysics, rig.Animator.updateMode);
        Assert.False(rig.Pgva.GetDisableControl());
        Assert.True(box.delaying);

        // Resuming lets that timer run again; within 1.1 s the delay ends and the box owns the
        // hint again.
        Const.GameResume();
        RunFor(1.1f);
        Assert.False(box.delaying);
        Assert.Same(box, GameUI.instance.hintSource);
        NoExceptions();
    }

    [Fact]
    public void TheHintFollowsTheNearestMechanismAndAPassiveHintTakesNoButton()
    {
        var rig = Player();
        // The sign sits diagonally at 0.6/0.6, farther from the player than the button added later
        // at 0.5 straight ahead.
        var sign = Mechanism("Sign", new Vector3(0.6f, 1, 0.6f), out _);
        sign.AddComponent<PassiveHint>().Set("hintKey", HintDataDefinition.DialogContinue);
        RunFor(0.2f);
        // The passive hint shows its text but leaves `rCanInteractive` false, so pressing B does
        // nothing: the player stays Idle with a dynamic body.
        Assert.Equal("A继续", Hint(out var source));
        Assert.Same(sign.GetComponent<PassiveHint>(), source);
        Assert.False(PlayerConst.rCanInteractive);
        Press("BButton");
        RunFor(0.3f);
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.False(rig.Body.isKinematic);

        // A nearer timing button takes the hint over and makes the player able to interact.
        var button = Delayed(DelayedButton.Type.TimingButton, new Vector3(0, 1, 0.5f), out _);
        RunFor(0.1f);
        Assert.Equal("X操作", Hint(out source));
        Assert.Same(button, source);
        Assert.True(PlayerConst.rCanInteractive);

        // Moving the player 5 units back takes it out of reach; within 0.1 s the hint and the
        // interactive flag are both cleared.
        rig.Root.transform.position = new Vector3(0, 0, -5);
        RunFor(0.1f);
        Assert.Null(Hint(out _));
        Assert.False(PlayerConst.rCanInteractive);
        NoExceptions();
    }

    [Fact]
    public void ADodgeMechanismActsOnAOnceUntilReenabled()
    {
        var rig = Player();
        var ledge = Mechanism("DodgeLedge", new Vector3(0, 1, 0.7f), out var heard, "Triggered");
        var dodge = ledge.AddComponent<DodgeOperate>();
        RunFor(0.2f);

        // Dodge mechanisms answer A, not B.
        Press("AButton");
        Assert.Equal(new[] { "Triggered" }, heard);
        // A press sets `JumpType` to 2 and `InteractiveState` to `Dodge`.
        Assert.Equal(2f, rig.Animator.GetFloat("JumpType"));
        Assert.Equal((int)InteractiveState.Dodge, rig.Animator.GetInteger("InteractiveState"));
        // After one use the mechanism stops taking input, and it has still not re-armed itself 1.5
        // s later.
        Assert.False(dodge.isReceivingInput());
        RunFor(1.5f);
        Assert.False(dodge.isReceivingInput());

        // Turning the object off and on again re-arms it, so the second A press sends a second
        // "Triggered".
        ledge.SetActive(false);
        RunFor(0.1f);
        ledge.SetActive(true);
        RunFor(0.2f);
        Press("AButton");
        Assert.Equal(2, heard.Count);
        NoExceptions();
    }

    [Fact]
    public void AimingASwitchPillarTurnsItByTheStickAndLocksOntoACore()
    {
        var rig = Player();
        // `Pillars` places a switch pillar and a battery for this rig at the two given positions;
        // only the battery out-parameter is kept.
        var pillar = Pillars(rig, new Vector3(3, 0, 0), new Vector3(0, 0, 10), out _, out var battery);
        var turret = pillar.GetComponent<TurretControl>();
        // One step lets the new components start before aiming begins.
        Engine.Step();

        pillar.startAim();
        RunFor(0.1f);
        var line = pillar.GetComponentInChildren<LineRenderer>(true);
        Assert.Equal("Y退出", Hint(out _));
        // The core starts facing +z, so the aiming line ends 50 units straight ahead of it.
        Assert.Equal(pillar.core.transform.position + Vector3.forward * 50, line.GetPosition(1));

        // Holds the stick left, turning the pillar until the hint changes to the lock hint; the
        // loop gives up after 600 frames.
        Stick(-1, 0);
        for (int i = 0; i < 600 && Hint(out _) != "X吸附"; i++) Engine.Step();
        Stick(0, 0);
        Assert.Equal("X吸附", Hint(out var source2));
        Assert.Same(pillar, source2);
        Assert.Same(battery, pillar.targetObject);
        // Once locked, `targetObject` is the battery and the core points at it to within 0.01
        // degree.
        Assert.True(Vector3.Angle(pillar.core.transform.forward, battery.transform.position - pillar.core.transform.position) < 0.01f);
        Assert.True(turret.locked);
        Assert.True(line.gameObject.activeSelf);
        var aimed = pillar.core.transform.rotation;
        // Holding the stick right keeps the rotation fixed for 0.5 s while locked. After another
        // 0.5 s the lock lets go and the stick turns the core again.
        Stick(1, 0);
        RunFor(0.5f);
        Assert.Equal(aimed, pillar.core.transform.rotation);
        RunFor(0.5f);
        Assert.False(turret.locked);
        Assert.NotEqual(aimed, pillar.core.transform.rotation);
        NoExceptions();
    }
}
