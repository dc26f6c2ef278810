using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerScene;

public class GroundMovementTests : FrameTest
{
    [Fact]
    public void ThePlayerStartsAndStandsOnTheGround()
    {
        Floor();
        var rig = Build(new Vector3(0, 0.5f, 0));
        RunFor(0.5f);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.Same(rig.Root, Const.player);
        Assert.Same(rig.Pgva, Const.playerGlobalVariableAgent);
        Assert.NotNull(rig.Pgva.JumpState);
        Assert.True(rig.InState("Idle"), rig.Current + " " + rig.PlayerState + " y=" + rig.Root.transform.position.y);
        Assert.InRange(rig.Root.transform.position.y, -0.01f, 0.01f);
    }
}
