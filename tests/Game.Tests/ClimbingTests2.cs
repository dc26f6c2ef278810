using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerScene;
using static ClimbScene;
using static ClimbScene2;

public class ClimbingTests2 : FrameTest
{
    static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));

    [Fact]
    public void TheStickTowardARattanGrabsItClimbsItAndAJumpLeavesItBackward()
    {
        Floor();
        var rattan = Rattan(new Vector3(0, 1.2f, 0.5f));
        var rig = Player2();
        Stick(0, 1);
        RunFor(0.1f);
        Assert.Equal(14, rig.PlayerState);
        Assert.Equal(1, rig.Animator.GetInteger("EntryType"));
        RunFor(0.3f);
        Assert.True(rig.InState("Rattan_Up"), rig.Current);
        var p = rig.Root.transform.position;
        Assert.Equal(0.2f, p.z, 3);
        Assert.True(p.y > 0.1f, p.ToString());
        RunFor(5f);
        Assert.False(rig.Animator.GetBool("canMoveUp"));
        Assert.True(rig.InState("Rattan_Idle"), rig.Current);
        Assert.InRange(rig.Root.transform.position.y, 4.2f, 4.7f);
        Stick(0, 0);
        Button("AButton", true);
        RunFor(0.05f);
        Button("AButton", false);
        RunFor(0.2f);
        Assert.Equal(6, rig.PlayerState);
        Assert.Equal(JumpState.JumpType.BackwardFree, rig.Pgva.JumpState.CurJumpType);
        RunFor(3f);
        NoExceptions();
        Assert.Equal(1, rig.PlayerState);
        Assert.Equal(0f, rig.Root.transform.position.y, 1);
        Assert.True(rig.Root.transform.position.z < -1f, rig.Root.transform.position.ToString());
    }

    [Fact]
    public void AQteStateSetsPlayerState12AndMovesThePlayerByItsClip()
    {
        Floor();
        var rig = Player2(more: r => QteMachine(r));
        rig.Animator.SetTrigger("Break");
        RunFor(1f);
        NoExceptions();
        Assert.True(rig.InState("QTE_Push"), rig.Current);
        Assert.Equal(12, rig.PlayerState);
        Assert.InRange(rig.Root.transform.position.z, 0.7f, 1.1f);
    }
}
