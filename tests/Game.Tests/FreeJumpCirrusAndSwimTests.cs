using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerScene;
using static ClimbScene;
using static RattanCirrusCliffScene;

public class FreeJumpCirrusAndSwimTests : FrameTest
{
    static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
    static void Press(string button) { Button(button, true); RunFor(0.05f); Button(button, false); }

    /// From a lone ledge (nothing chained) the stick and A give a free jump: sideways the player turns along the ledge,
    /// flies off and lands standing away from it; down it drops to the floor; up it hops and catches the same ledge.
    [Theory]
    [InlineData(-1, 0, JumpState.JumpType.LeftFree)]
    [InlineData(1, 0, JumpState.JumpType.RightFree)]
    [InlineData(0, 1, JumpState.JumpType.UpFree)]
    [InlineData(0, -1, JumpState.JumpType.DownFree)]
    public void AFreeJumpFromALoneLedgeLeavesItOrCatchesItAgain(float x, float y, JumpState.JumpType type)
    {
        Floor();
        var edge = Edge(new Vector3(0, 2.6f, 0.4f), 0.6f);
        var rig = ClimbingPlayer(more: r => r.Link(r.State("JumpDown"), r.Machine("FallState"), "PlayerState", 4));
        Press("AButton");
        RunFor(1f);
        Assert.True(rig.InState("ClimbIdle"), rig.Current);
        Stick(x, y);
        RunFor(0.1f);
        Press("AButton");
        Stick(0, 0);
        Assert.Equal(type, rig.Pgva.JumpState.CurJumpType);
        Assert.Equal((int)type, rig.Animator.GetInteger("EntryType"));
        RunFor(4f);
        NoExceptions();
        var p = rig.Root.transform.position;
        if (type == JumpState.JumpType.UpFree)
        {
            Assert.Equal(7, rig.PlayerState);
            Assert.True(rig.InState("ClimbIdle"), rig.Current);
            Assert.Same(edge, PlayerConst.rCurrentClimbableObject);
            Assert.True(Vector3.Distance(new Vector3(0, 0.6f, 0.1f), p) < 0.01f, p.ToString());
            return;
        }
        Assert.Equal(1, rig.PlayerState);
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.Equal(0f, p.y, 1);
        if (x != 0)
        {
            Assert.True(p.x * x > 3f, p.ToString());
            Assert.True(Vector3.Angle(new Vector3(x, 0, 0), rig.Root.transform.forward) < 1f);
        }
        else Assert.True(Mathf.Abs(p.x) < 0.01f && Mathf.Abs(p.z - 0.1f) < 0.01f, p.ToString());
    }

    /// The ground jump's hand-offs include the cirrus (CheckJumpToClimbCirrus, whose ground search reads the "Climb"
    /// detector; the cirrus is a trigger, so that detector collides with triggers, as its inspector would set).
    [Fact]
    public void AJumpFromTheGroundAtACirrusWallCatchesItAndTheStickClimbsIt()
    {
        Floor();
        Cirrus(new Vector3(0, 0.5f, 0.3f));
        var rig = ClimbingPlayer(more: r => r.Detectors.GetComponentsInChildren<DetectorPhysics>().First(d => d.name == "ClimbForward").queryTriggerInteraction = QueryTriggerInteraction.Collide);
        Press("AButton");
        RunFor(1f);
        NoExceptions();
        Assert.Equal(10, rig.PlayerState);
        Assert.True(rig.InState("Cirrus_Idle"), rig.Current);
        var p = rig.Root.transform.position;
        Assert.Equal(PlayerConst.rTargetPosition, p);
        Assert.Equal(0.1f, p.z, 3);
        Assert.True(p.y > 0.5f, p.ToString());
        Stick(1, 0);
        RunFor(0.2f);
        Assert.True(rig.InState("Cirrus_Move"), rig.Current);
    }

    /// Swim swaps in its controller and keeps the player on the surface; the stick swims and turns, A held dives, and
    /// disabling it gives the player controller back. Nothing in src enters the water (see the report), so the test does.
    [Fact]
    public void SwimmingTheStickSwimsAndTurnsAHeldDivesAndLeavingHandsTheControllerBack()
    {
        Swim swim = null;
        var rig = Build(configure: r => swim = SwimScene.Swimmer(r, 0.5f));
        rig.Pgva.setPhysicsEnabled(false); // the spawned anchor carries the player, as every climb entry turns physics off
        swim.enabled = true;
        Engine.Step();
        Assert.Same(swim.swimController, rig.Animator.runtimeAnimatorController);
        Stick(0, 1);
        RunFor(1.5f);
        var p = rig.Root.transform.position;
        Assert.True(rig.Animator.GetCurrentAnimatorStateInfo(0).IsName("swim_move1"));
        Assert.True(p.z > 0.5f, p.ToString());
        Assert.Equal(0.2f, p.y, 2);
        Stick(1, 0);
        RunFor(2f);
        Assert.True(rig.Root.transform.forward.x > 0.7f, rig.Root.transform.forward.ToString());
        Button("AButton", true);
        RunFor(4f);
        Assert.True(rig.Animator.GetBool("Underwater"));
        Assert.True(rig.Root.transform.position.y < -0.5f, rig.Root.transform.position.ToString());
        Assert.True(rig.Root.transform.forward.y < -0.3f, rig.Root.transform.forward.ToString());
        Button("AButton", false);
        Stick(0, 0);
        swim.enabled = false;
        Engine.Step();
        NoExceptions();
        Assert.Same(rig.Controller, rig.Animator.runtimeAnimatorController);
    }
}
