using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerScene;

/// The player's ground jobs past the first set: balance beam, push, vault, edge drop, wind, find way and reset.
public class GroundMovementTests2 : FrameTest
{
    static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
    static T Smb<T>(PlayerRig rig, string state) where T : StateMachineBehaviour => (T)rig.State(state).behaviours.First(b => b is T);

    // ---- balance beam ----
    /// A beam (layer "Balance", 0.3 wide, top at y 0.3) along z from 1 to 7 with its centre line at x 0.15, and its two
    /// end points facing inward.
    static GameObject Beam()
    {
        var beam = Ground(new Vector3(0.15f, 0.3f, 4f), new Vector3(0.3f, 0.3f, 6f), BalanceLayer, "Beam");
        var up1 = Child(beam, "UpBalancePoint"); up1.transform.position = new Vector3(0.15f, 0.2f, 1.1f);
        var up2 = Child(beam, "UpBalancePoint2"); up2.transform.position = new Vector3(0.15f, 0.2f, 6.9f); up2.transform.rotation = Quaternion.Euler(0, 180, 0);
        return beam;
    }

    /// The balance machine: walk the beam, sway off it (Down), fall sideways, land and get up.
    static void BalanceStates(PlayerRig rig)
    {
        var m = rig.AddMachine(rig.Base, "Balance", typeof(BalanceState));
        var forward = rig.AddState(m, "BalanceForward", "Balance", 1f, 0.5f, true, typeof(BalanceForwardControl));
        var down = rig.AddState(m, "BalanceDown", "Balance", 0.5f, 0f, false, typeof(BalanceDownControl));
        ((AnimationClip)down.motion).averageSpeed = new Vector3(1.5f, 0, 0);
        var air = rig.AddState(m, "BalanceGround", "Air", 1f, 0f, true, typeof(BalanceGroundControl));
        var dead = rig.AddState(m, "BalanceDead", "Land", 1f, 0f, false, typeof(BalanceDeadControl));
        var f = (BalanceForwardControl)forward.behaviours[0];
        f.OffsetSpeed = 20; f.IdleTime = 0.5f; f.MaxAngle = 30;
        SetField(air.behaviours[0], "DeadTime", 3f);
        rig.FromStanding(m, "PlayerState", 3);
        foreach (var s in new[] { "LowAir", "LowGround" }) rig.Link(rig.State(s), m, "PlayerState", 3);
        rig.Link(forward, down, "Down");
        var t = down.AddTransition(air); t.hasExitTime = true; t.exitTime = 1f;
        rig.Link(air, dead, "OnGround");
        foreach (var s in new[] { forward, dead }) rig.Link(s, rig.State("Idle"), "PlayerState", 1);
    }

    [Fact]
    public void OnABeamThePlayerSnapsToItsLineSwaysFallsOffAndGetsUp()
    {
        Floor();
        Beam();
        var rig = Build(new Vector3(0, 0.3f, 3), BalanceStates);
        RunFor(0.3f);
        Assert.True(rig.InState("BalanceForward"), rig.Current);
        Assert.Equal(3, rig.PlayerState);
        Assert.Equal(0.15f, rig.Root.transform.position.x, 3);
        Assert.Equal(0.3f, rig.Root.transform.position.y, 2);
        Assert.True(Vector3.Angle(rig.Root.transform.forward, Vector3.forward) < 1f);
        RunFor(0.8f);
        Assert.True(Mathf.Abs(rig.Animator.GetFloat("TurnOnMove")) > 1f);
        RunFor(1.5f);
        Assert.True(rig.InState("BalanceDead") || rig.InState("Idle"), rig.Current);
        Assert.Equal("FallDown", rig.Health.ActiveStateName);
        Assert.True(rig.Root.transform.position.x > 0.5f);
        RunFor(1f);
        NoExceptions();
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.Equal(0f, rig.Root.transform.position.y, 2);
    }

    /// BalanceChecker's trigger entry: falling onto the beam enters balance (BalanceState 1), and the walk snaps to
    /// that beam (it used to snap to whatever PlayerConst.Hit last held).
    [Fact]
    public void FallingOntoABeamThroughTheBalanceTriggerSnapsToThatBeam()
    {
        Floor();
        Beam();
        var rig = Build(new Vector3(0, 4f, 3), r =>
        {
            BalanceStates(r);
            Child(r.Agent, "BalanceChecker").AddComponent<CapsuleCollider>().gameObject.AddComponent<BalanceChecker>();
        });
        RunFor(1.5f);
        NoExceptions();
        Assert.Equal(3, rig.PlayerState);
        Assert.Equal(1, rig.Animator.GetInteger("BalanceState"));
        Assert.True(rig.InState("BalanceForward"), rig.Current);
        Assert.Equal(0.15f, rig.Root.transform.position.x, 3);
        Assert.Equal(0.3f, rig.Root.transform.position.y, 2);
    }
}
