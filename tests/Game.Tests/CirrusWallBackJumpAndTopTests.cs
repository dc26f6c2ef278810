using UnityEngine;
using Xunit;
using static PlayerScene;
using static ClimbScene;
using static RattanCirrusCliffScene;
using static ClimbingTests;
using static CliffAndCirrusWallTests;

public class CirrusWallBackJumpAndTopTests : FrameTest
{
    /// On a cirrus wall LB arms the backward jump and A makes it: onto the ledge chained behind him, or, with none,
    /// a free jump that lands him standing behind, facing away from the wall.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OnACirrusWallLBThenAJumpsBackward(bool chained)
    {
        Floor();
        var cirrus = Cirrus(new Vector3(0, 0.5f, 0.3f));
        var edge = chained ? Edge(new Vector3(0, 2.6f, -1.6f), forward: Vector3.back) : null;
        if (chained) cirrus.backwardChains = new ClimbableObject[] { edge };
        var rig = HangOnCirrus();
        Press("LeftBumperButton");
        Assert.True(rig.Animator.GetBool("backwardKey"));
        Press("AButton");
        var p = JumpsOff(rig, edge, JumpState.JumpType.Backward, JumpState.JumpType.BackwardFree);
        if (chained)
        {
            Assert.True(Vector3.Distance(new Vector3(p.x, 0.6f, -1.3f), p) < 0.01f, p.ToString());
            return;
        }
        Assert.True(p.z < -1f, p.ToString());
        Assert.True(Vector3.Angle(Vector3.back, rig.Root.transform.forward) < 1f, rig.Root.transform.forward.ToString());
    }

    /// At the top of a cirrus wall (2.6 m, a wall behind it) the stick up climbs over where the wall allows it and he
    /// stands on top; where it does not, he keeps hanging.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AtTheTopOfACirrusWallTheStickUpClimbsOverWhereItAllows(bool canBeOnTop)
    {
        Floor();
        Ground(new Vector3(0, 2.6f, 0.9f), new Vector3(4f, 2.6f, 1f), name: "Wall");
        Cirrus(new Vector3(0, 0.5f, 0.3f), height: 2.1f).canBeOnTop = canBeOnTop;
        var rig = HangOnCirrus();
        if (canBeOnTop)
        {
            ClimbsOntoTheWall(rig, "Cirrus_OnTop");
            return;
        }
        var p = rig.Root.transform.position;
        Stick(0, 1);
        RunFor(1f);
        NoExceptions();
        Assert.Equal(10, rig.PlayerState);
        Assert.True(rig.InState("Cirrus_Idle"), rig.Current);
        Assert.Equal(p, rig.Root.transform.position);
    }
}
