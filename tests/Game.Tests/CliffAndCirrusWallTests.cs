using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerScene;
using static ClimbScene;
using static RattanCirrusCliffScene;
using static ClimbingTests;

public class CliffAndCirrusWallTests : FrameTest
{
    /// The ground jump's edge search also catches a cliff (PlayerState 9); its limits (AnimCheckClimb) let the stick
    /// shimmy him along it and the top-out lift him onto the wall, both by the clips' root motion.
    [Fact]
    public void AJumpUnderACliffCatchesItTheStickShimmiesAndClimbsOntoTheTop()
    {
        Floor();
        Ground(new Vector3(0, 2.6f, 0.9f), new Vector3(4f, 2.6f, 1f), name: "Wall");
        var cliff = Cliff(new Vector3(0, 2.6f, 0.4f), 4f);
        var rig = ClimbingPlayer();
        Press("AButton");
        RunFor(1f);
        Assert.Equal(9, rig.PlayerState);
        Assert.True(rig.InState("Cliff_Idle"), rig.Current);
        Assert.Same(cliff, PlayerConst.rCurrentClimbableObject);
        Assert.True(Vector3.Distance(new Vector3(0, 0.6f, 0.1f), rig.Root.transform.position) < 0.01f, rig.Root.transform.position.ToString());
        Stick(1, 0);
        RunFor(0.5f);
        Stick(0, 0);
        RunFor(0.5f);
        Assert.True(rig.Root.transform.position.x > 0.4f, rig.Root.transform.position.ToString());
        ClimbsOntoTheWall(rig, "Cliff_OnTop");
    }

    /// On a cliff, A with the stick down jumps him down free to the ground below.
    [Fact]
    public void OnACliffAWithTheStickDownJumpsDownToTheGround()
    {
        Floor();
        Ground(new Vector3(0, 2.6f, 0.9f), new Vector3(4f, 2.6f, 1f), name: "Wall");
        Cliff(new Vector3(0, 2.6f, 0.4f), 4f);
        var rig = ClimbingPlayer();
        Press("AButton");
        RunFor(1f);
        Assert.True(rig.InState("Cliff_Idle"), rig.Current);
        Stick(0, -1);
        Press("AButton");
        Stick(0, 0);
        Assert.Equal(JumpState.JumpType.DownFree, rig.Pgva.JumpState.CurJumpType);
        RunFor(2f);
        NoExceptions();
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.Equal(0f, rig.Root.transform.position.y, 1);
    }

    /// On a cirrus wall the stick moves him until checkLimit stops him at its right end; there A with the stick right
    /// jumps to the edge chained on that side, or, with none, jumps free and lands beside the wall.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OnACirrusWallTheStickMovesWithinItsLimitsAndAJumpsOffThatWay(bool chained)
    {
        Floor();
        var cirrus = Cirrus(new Vector3(0, 0.5f, 0.3f));
        var edge = chained ? Edge(new Vector3(2.6f, 2.6f, 0.4f), 0.6f) : null;
        if (chained) cirrus.rightChains = new ClimbableObject[] { edge };
        var rig = HangOnCirrus();
        Stick(1, 0);
        RunFor(2f);
        Assert.True(rig.InState("Cirrus_Idle"), rig.Current);
        Assert.InRange(rig.Root.transform.position.x, 1.1f, 1.2f);
        Press("AButton");
        Stick(0, 0);
        var p = JumpsOff(rig, edge, JumpState.JumpType.Right, JumpState.JumpType.RightFree);
        if (!chained) Assert.True(p.x > 3f, p.ToString());
    }

    /// After A on a cirrus wall: the jump is the chained type where there is a target, else the free one; 3 s on he
    /// hangs on that target, or stands on the ground. Returns where he is.
    internal static Vector3 JumpsOff(PlayerRig rig, ClimbableObject target, JumpState.JumpType chained, JumpState.JumpType free)
    {
        Assert.Equal(target != null ? chained : free, rig.Pgva.JumpState.CurJumpType);
        RunFor(3f);
        NoExceptions();
        var p = rig.Root.transform.position;
        if (target != null)
        {
            Assert.True(rig.InState("ClimbIdle"), rig.Current);
            Assert.Same(target, PlayerConst.rCurrentClimbableObject);
            return p;
        }
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.Equal(0f, p.y, 1);
        return p;
    }

    /// The player jumps from the ground onto the cirrus wall in front of him (its "Climb" detector collides with
    /// triggers, as its inspector would set) and hangs there.
    internal static PlayerRig HangOnCirrus()
    {
        var rig = ClimbingPlayer(more: r => r.Detectors.GetComponentsInChildren<DetectorPhysics>().First(d => d.name == "ClimbForward").queryTriggerInteraction = QueryTriggerInteraction.Collide);
        Press("AButton");
        RunFor(1f);
        Assert.Equal(10, rig.PlayerState);
        return rig;
    }

    /// A fatal hit along +x on a player facing +z turns him, as he dies, to face along the hit; the knock's lift
    /// leaves him upright.
    [Fact]
    public void AFatalHitFromTheSideTurnsTheDyingPlayerUprightAlongIt()
    {
        Floor();
        PlayerBeHitDetect hit = null;
        var rig = CombatScene.Build(default, r => hit = CombatDamageTests.Hurt(r));
        RunFor(1.6f);
        rig.Health.FsmVariables.GetFsmFloat("curBlood").Value = 5;
        hit.BeEnemyHitCateGoryJudge(hit.farMissile, new Vector3(1.5f, 1f, 0));
        RunFor(1.5f);
        NoExceptions();
        Assert.True(rig.InState("Die"), rig.Current);
        Assert.True(Vector3.Angle(Vector3.right, rig.Root.transform.forward) < 1f, rig.Root.transform.forward.ToString());
        Assert.True(Vector3.Angle(Vector3.up, rig.Root.transform.up) < 1f, rig.Root.transform.up.ToString());
    }
}
