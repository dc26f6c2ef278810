/*
 * Drives a player rig through rattan, ledge, cirrus and ladder climbing frame by frame and checks
 * the player state, animator values and position at each stage. Each test builds its scene with
 * Floor and the climbable helpers, creates a rig with ClimbingPlayer, then alternates stick or
 * button input with RunFor. The input helpers set values that persist, so every input is reset to
 * neutral before the next phase.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerScene;
using static ClimbScene;
using static RattanCirrusCliffScene;

public class RattanClimbingTests : FrameTest
{
    /// <summary>
    /// Fails with every distinct exception text the engine collected, one per line, so a single
    /// repeated error is shown once.
    /// </summary>
    static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));

    [Fact]
    public void TheStickTowardARattanGrabsItClimbsItAndAJumpLeavesItBackward()
    {
        Floor();
        // The rattan stands 0.5 m in front of the player, which the stick toward it (0, 1) reaches
        // within the first 0.1 s.
        var rattan = Rattan(new Vector3(0, 1.2f, 0.5f));
        var rig = ClimbingPlayer();
        Stick(0, 1);
        RunFor(0.1f);
        Assert.Equal(14, rig.PlayerState);
        Assert.Equal(1, rig.Animator.GetInteger("EntryType"));
        RunFor(0.3f);
        Assert.True(rig.InState("Rattan_Up"), rig.Current);
        var p = rig.Root.transform.position;
        // Grabbing snaps the player to z 0.2, short of the rattan's 0.5, while y already rises
        // above 0.1.
        Assert.Equal(0.2f, p.z, 3);
        Assert.True(p.y > 0.1f, p.ToString());
        // Five seconds of climbing reaches the top, where canMoveUp goes false and the climb rests
        // near 4.2 to 4.7 m.
        RunFor(5f);
        Assert.False(rig.Animator.GetBool("canMoveUp"));
        Assert.True(rig.InState("Rattan_Idle"), rig.Current);
        Assert.InRange(rig.Root.transform.position.y, 4.2f, 4.7f);
        // The stick is centred before the jump so that it leaves backward rather than in a stick
        // direction.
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
        // After three seconds the player is back on the floor (y about 0) and more than 1 m behind
        // the start.
        Assert.Equal(0f, rig.Root.transform.position.y, 1);
        Assert.True(rig.Root.transform.position.z < -1f, rig.Root.transform.position.ToString());
    }

    [Fact]
    public void AQteStateSetsPlayerState12AndMovesThePlayerByItsClip()
    {
        Floor();
        // The extra QTE state machine is added to the rig, and firing "Break" enters QTE_Push.
        var rig = ClimbingPlayer(more: r => QteMachine(r));
        rig.Animator.SetTrigger("Break");
        RunFor(1f);
        NoExceptions();
        Assert.True(rig.InState("QTE_Push"), rig.Current);
        Assert.Equal(12, rig.PlayerState);
        // The 0.7 to 1.1 m range on z is the movement the clip gives the root within one second.
        Assert.InRange(rig.Root.transform.position.z, 0.7f, 1.1f);
    }

    /// <summary>
    /// Holds the button for 0.05 s and then releases it, without running any frames after the
    /// release.
    /// </summary>
    static void Press(string button) { Button(button, true); RunFor(0.05f); Button(button, false); }

    /// A ledge 0.6 m wide at 2.6 m in front of the player, caught by a jump; `side` is chained to its right.
    static PlayerRig HangBeside(ClimbableObject side)
    {
        // The ledge is 2.6 m up and 0.4 m ahead, high enough that only a jump catches it.
        var a = Edge(new Vector3(0, 2.6f, 0.4f), 0.6f);
        a.rightChains = new[] { side };
        var rig = ClimbingPlayer();
        Press("AButton");
        RunFor(1f);
        Assert.True(rig.InState("ClimbIdle"), rig.Current);
        return rig;
    }

    [Fact]
    public void AJumpRightFromALedgeToAChainedCirrusIsCaughtAndTheStickClimbsIt()
    {
        Floor();
        var cirrus = Cirrus(new Vector3(2.5f, 0.5f, 0.3f));
        var rig = HangBeside(cirrus);
        Stick(1, 0);
        RunFor(0.1f);
        // The stick is still right when A is pressed, and centred just after, so the jump
        // direction is taken at the press.
        Press("AButton");
        Stick(0, 0);
        Assert.Equal(3f, rig.Animator.GetFloat("JumpType"));
        var target = JumpState.JumpMessage.jumpTargetPosition;
        // The jump target (1.3, 0.6, 0.1) lies between the ledge and the cirrus at x 2.5 and is
        // read before any frame runs.
        Assert.True(Vector3.Distance(new Vector3(1.3f, 0.6f, 0.1f), target) < 0.01f, target.ToString());
        RunFor(1.5f);
        NoExceptions();
        Assert.Equal(10, rig.PlayerState);
        Assert.True(rig.InState("Cirrus_Idle"), rig.Current);
        // Once caught, the cirrus no longer holds a registered climbable message.
        Assert.False(PlayerConst.climbableObjectMessage.hasRegister);
        Assert.True(Vector3.Distance(target, rig.Root.transform.position) < 0.01f, rig.Root.transform.position.ToString());
        Stick(1, 0);
        RunFor(0.2f);
        Assert.Equal(1f, rig.Animator.GetFloat("hSpeed"));
        Assert.True(rig.InState("Cirrus_Move"), rig.Current);
    }

    [Fact]
    public void ASideChainMixingKindsPicksTheNearestCatchWhateverItsKind()
    {
        Floor();
        var far = Edge(new Vector3(9f, 2.6f, 0.4f), name: "Far");
        var ladder = Ladder(new Vector3(2f, 0, 0.5f));
        var cirrus = Cirrus(new Vector3(-3f, 0f, 0.3f));
        var rig = ClimbingPlayer();
        cirrus.rightChains = new ClimbableObject[] { far, ladder };
        // From x -1.8 the ladder at x 2 is 3.8 m away and the far edge at x 9 is 10.8 m away, so
        // the ladder wins even though the edge is listed first.
        Assert.Same(ladder, cirrus.getCatchClimbObject(JumpToDirection.Right, new Vector3(-1.8f, 1f, 0.1f)));
        // The lookup alone is expected to leave the animator's JumpType at 2.
        Assert.Equal(2f, rig.Animator.GetFloat("JumpType"));
        ladder.leftChain = new ClimbableObject[] { far, cirrus };
        // Going left from the ladder at x 2, the cirrus at x -3 is caught, while the far edge at x
        // 9 lies to the right.
        Assert.Same(cirrus, ladder.getCatchClimbObject(JumpToDirection.Left, new Vector3(2f, 1f, 0.2f)));
        NoExceptions();
    }

    [Fact]
    public void AtTheRattansFootTheStickDownLetsGoToStanding()
    {
        Floor();
        Rattan(new Vector3(0, 1.2f, 0.5f));
        var rig = ClimbingPlayer();
        // A stick value of 0.6 toward the rattan is enough to grab within 0.05 s.
        Stick(0, 0.6f);
        RunFor(0.05f);
        Assert.Equal(14, rig.PlayerState);
        Stick(0, -1);
        RunFor(0.5f);
        // After half a second of stick down, the player is at the foot, where canMoveDown is
        // false.
        Assert.False(rig.Animator.GetBool("canMoveDown"));
        Stick(0, 0);
        RunFor(0.5f);
        NoExceptions();
        Assert.Equal(1, rig.PlayerState);
        Assert.True(rig.InState("Idle"), rig.Current);
    }
}
