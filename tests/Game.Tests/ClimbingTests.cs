/*
 * Drives the player through ledge, ladder and cliff climbing with scripted input over simulated
 * frames, then checks animator states, player state numbers, the current climbable object and
 * positions. Wall places a ground block with an edge along its front face, LadderUpAPlatform puts
 * a ladder against a 4 m platform, and Hang jumps onto whatever edge is already placed and waits
 * for ClimbIdle. Buttons and the stick stay held across RunFor calls, so each push must be
 * released before the next phase. ClimbsOntoTheWall is shared by tests that end hanging below a
 * 2.6 m ledge.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerScene;
using static ClimbScene;

public class ClimbingTests : FrameTest
{
    /// <summary>
    /// Fails with every distinct logged exception joined into the message, so an exception repeated
    /// on each frame shows only once.
    /// </summary>
    internal static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));

    /// <summary>
    /// Holds the button for the given seconds of simulated frames and then lets go, so the game
    /// sees one press and one release.
    /// </summary>
    internal static void Press(string button, float seconds = 0.1f)
    {
        Button(button, true);
        RunFor(seconds);
        Button(button, false);
    }

    /// A wall 1 m deep in front of the player (its face at z 0.4) with a ledge on its top front line at `height`.
    static ClimbableEdge Wall(float height, bool onTop = true, float width = 4f)
    {
        // The block is centred at z 0.9 and is 1 m deep, so its front face lies at 0.9 - 0.5 =
        // 0.4, exactly where the edge is put.
        Ground(new Vector3(0, height, 0.9f), new Vector3(width, height, 1f), name: "Wall");
        return Edge(new Vector3(0, height, 0.4f), width, onTop: onTop);
    }

    [Fact]
    public void AJumpCatchesTheLedgeShimmiesAndClimbsOverTheTop()
    {
        Floor();
        var edge = Wall(2.6f);
        var rig = Player();
        Button("AButton", true);
        RunFor(0.5f);
        Button("AButton", false);
        // Right after the jump the player is in state 7 with the wall's edge as the current
        // climbable object, before the hang has settled.
        Assert.Equal(7, rig.PlayerState);
        Assert.Same(edge, PlayerConst.rCurrentClimbableObject);
        RunFor(0.5f);
        Assert.True(rig.InState("ClimbIdle"), rig.Current);
        var p = rig.Root.transform.position;
        // The hang puts the root 2 m below the ledge (2.6 - 2 = 0.6) and 0.3 m out from the face
        // (0.4 - 0.3 = 0.1).
        Assert.Equal(0.6f, p.y, 2);
        Assert.Equal(0.1f, p.z, 2);
        // A full stick right must read back as an hSpeed of exactly 1 and play the shimmy state;
        // the stick is let go again before the climb up.
        Stick(1, 0);
        RunFor(0.1f);
        Assert.Equal(1f, rig.Animator.GetFloat("hSpeed"));
        Assert.True(rig.InState("ClimbMoveRight"), rig.Current);
        RunFor(0.4f);
        Stick(0, 0);
        RunFor(0.5f);
        // Half a second of shimmying must carry him more than 0.4 m to the right of where he
        // caught the ledge at x 0.
        Assert.True(rig.Root.transform.position.x > 0.4f);
        ClimbsOntoTheWall(rig, "ClimbReachTop");
    }

    /// The stick up from the hang plays `topState`, which leaves him standing on the 2.6 m wall.
    internal static void ClimbsOntoTheWall(PlayerRig rig, string topState)
    {
        // Pushing up from ClimbIdle must reach topState within 0.2 s; the stick is then released,
        // so the 1.5 s wait only plays out the climb.
        Stick(0, 1);
        RunFor(0.2f);
        Assert.True(rig.InState(topState), rig.Current);
        Stick(0, 0);
        RunFor(1.5f);
        NoExceptions();
        // State 1 and Idle show the climb ended on foot; y 2.6 is the wall top and z past 0.5 lies
        // behind the 0.4 face, so he stands on the block and not in front of it.
        Assert.Equal(1, rig.PlayerState);
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.Equal(2.6f, rig.Root.transform.position.y, 1);
        Assert.True(rig.Root.transform.position.z > 0.5f);
    }

    /// Jumps from the ground onto `edge` and waits until the player hangs in ClimbIdle.
    static PlayerRig Hang(System.Action<PlayerRig> more = null)
    {
        // An edge must already be placed within jump reach; `more` is handed to Player to
        // configure the rig as it is built.
        var rig = Player(default, more);
        Button("AButton", true);
        RunFor(0.5f);
        Button("AButton", false);
        RunFor(0.5f);
        Assert.True(rig.InState("ClimbIdle"), rig.Current);
        return rig;
    }

    /// The ledge's box centre is off its object's pivot; the catch point still lies where he jumps.
    [Fact]
    public void ALedgeWhoseBoxIsOffItsPivotCatchesThePlayerWhereHeJumps()
    {
        Floor();
        Ground(new Vector3(0, 2.6f, 0.9f), new Vector3(4, 2.6f, 1f), name: "Wall");
        var edge = Edge(new Vector3(0, 2.6f, 0.4f));
        // Moving the object 1 m left and shifting its box centre 1 m right puts the drawn box back
        // at x 0, so a catch point taken from the pivot would land at x -1 instead of 0.
        edge.transform.position -= Vector3.right;
        edge.GetComponent<BoxCollider>().center = Vector3.right;
        var rig = Hang();
        Assert.Equal(0f, rig.Root.transform.position.x, 2);
    }

    [Fact]
    public void AtTheLedgesEndAJumpRightFliesToTheChainedLedgeAndHangsThere()
    {
        Floor();
        // The 0.6 m width keeps the player near the right end, so the stick right looks toward the
        // chained ledge rather than shimmying along.
        var a = Edge(new Vector3(0, 2.6f, 0.4f), 0.6f);
        var b = Edge(new Vector3(2.5f, 3f, 0.4f), 2f, name: "Right");
        a.rightChains = new ClimbableObject[] { b };
        var rig = Hang();
        Stick(1, 0);
        RunFor(0.1f);
        // At the edge's end the stick right plays ClimbLookRight, and only from there does A start
        // the chained jump.
        Assert.True(rig.InState("ClimbLookRight"), rig.Current);
        Button("AButton", true);
        RunFor(0.05f);
        // Just 0.05 s into the jump the player is in state 6, the entry is a right jump and the
        // current climbable object has already switched to b.
        Assert.Equal(6, rig.PlayerState);
        Assert.Equal((int)JumpState.JumpType.Right, rig.Animator.GetInteger("EntryType"));
        Assert.Equal(2f, rig.Animator.GetFloat("JumpType"));
        Assert.Same(b, PlayerConst.rCurrentClimbableObject);
        var target = JumpState.JumpMessage.jumpTargetPosition;
        // Height 1 and depth 0.1 match the hang offsets of the first test: 3 - 2 = 1 below b, and
        // 0.4 - 0.3 = 0.1 out from its face.
        Assert.True(Vector3.Distance(new Vector3(1.8f, 1f, 0.1f), target) < 0.001f, target.ToString());
        Button("AButton", false);
        Stick(0, 0);
        RunFor(1.5f);
        NoExceptions();
        Assert.Equal(7, rig.PlayerState);
        Assert.True(rig.InState("ClimbIdle"), rig.Current);
        // After landing the animator runs at normal speed again, the root sits within 1 cm of the
        // target read mid-jump, and hasRegister is false, so no climbable message is left pending.
        Assert.Equal(1f, rig.Animator.speed);
        Assert.True(Vector3.Distance(target, rig.Root.transform.position) < 0.01f, rig.Root.transform.position.ToString());
        Assert.False(PlayerConst.climbableObjectMessage.hasRegister);
    }

    /// A ladder in front of the player (foot at z 0.5) up the face of a platform 4 m high.
    static ClimbableLadder LadderUpAPlatform()
    {
        Floor();
        // By Wall's reckoning the 2 m deep block centred at z 1.55 has its face at 0.55, just
        // behind the ladder foot at 0.5.
        Ground(new Vector3(0, 4f, 1.55f), new Vector3(3, 4, 2), name: "Platform");
        return Ladder(new Vector3(0, 0, 0.5f));
    }

    /// A box climb-up area on a ladder turned 90° is tested where the box is drawn, not at its unturned place.
    [Fact]
    public void ATurnedLadderTakesItsClimbUpBoxWhereTheBoxIsDrawn()
    {
        var ladder = Ladder(Vector3.zero);
        var area = ladder.climbUpArea;
        // The climb-up area's private fields are set through SetField so the box is described in
        // the ladder's local space and follows its transform.
        SetField(area, "attachTransform", ladder.transform);
        SetField(area, "type", PhysicsCheckerData.CheckerType.Box);
        SetField(area, "localCenter", new Vector3(0, -1.8f, -0.5f));
        SetField(area, "size", new Vector3(0.8f, 0.6f, 0.6f));
        ladder.transform.rotation = Quaternion.Euler(0, 90, 0);
        // One step lets the 90° turn take effect before the checks.
        Engine.Step();
        var walker = new GameObject("Walker").transform;
        walker.rotation = ladder.transform.rotation;
        // Under a 90° yaw the local point (0, -1.8, -0.5) maps to (-0.5, -1.8, 0) in world space,
        // the centre of the drawn box.
        walker.position = ladder.transform.TransformPoint(new Vector3(0, -1.8f, -0.5f));
        Assert.True(ladder.checkIfCanClimbUp(walker));
        // The unturned point (0, -1.8, -0.5) lies about 0.71 m from that centre, beyond the box's
        // half sizes of 0.4, 0.3 and 0.3, so the check must fail there.
        walker.position = ladder.transform.position + new Vector3(0, -1.8f, -0.5f);
        Assert.False(ladder.checkIfCanClimbUp(walker));
    }

    [Fact]
    public void TheStickTowardALadderClimbsItRungByRungAndGetsOffAtTheTop()
    {
        var ladder = LadderUpAPlatform();
        var rig = Player();
        Stick(0, 1);
        RunFor(0.1f);
        // The stick toward the ladder alone, with no button, enters state 11 with entry type 0 and
        // the ladder as the current climbable object.
        Assert.Equal(11, rig.PlayerState);
        Assert.Same(ladder, PlayerConst.rCurrentClimbableObject);
        Assert.Equal(0, rig.Animator.GetInteger("EntryType"));
        Stick(0, 0);
        RunFor(0.6f);
        Assert.True(rig.InState("LadderIdle"), rig.Current);
        Assert.Equal(ClimbLadderType.Climbing, rig.Pgva.ClimbLadderState.mClimbLadderType);
        // Once mounted he stands 0.3 m in front of the ladder foot at z 0.5, at (0, 0, 0.2).
        Assert.True(Vector3.Distance(new Vector3(0, 0, 0.2f), rig.Root.transform.position) < 0.001f);
        Stick(0, 1);
        RunFor(0.1f);
        Assert.True(rig.InState("LadderUp"), rig.Current);
        while (rig.InState("LadderUp")) Engine.Step();
        Assert.Equal(0.435f, rig.Root.transform.position.y, 3);
        Assert.Equal(ladder.getCurLevelHeight(), rig.Root.transform.position.y, 3);
        // Three more seconds of stick up take him to the top; after letting go, the ladder reports
        // its end level and the animator's isEndClimbUp flag is set.
        RunFor(3f);
        Stick(0, 0);
        RunFor(0.5f);
        Assert.True(ladder.isOnEndLevel2());
        Assert.True(rig.Animator.GetBool("isEndClimbUp"));
        NoExceptions();
        Assert.Equal(1, rig.PlayerState);
        Assert.True(rig.InState("Idle"), rig.Current);
        // He ends standing on the 4 m platform, behind its face at 0.55.
        Assert.Equal(4f, rig.Root.transform.position.y, 1);
        Assert.True(rig.Root.transform.position.z > 0.6f);
    }

    [Fact]
    public void AJumpRightFromALedgeToAChainedCliffIsCaughtAndClimbedAsACliff()
    {
        Floor();
        var a = Edge(new Vector3(0, 2.6f, 0.4f), 0.6f);
        var cliff = Cliff(new Vector3(2.5f, 3f, 0.4f));
        a.rightChains = new ClimbableObject[] { cliff };
        var rig = Hang();
        Stick(1, 0);
        RunFor(0.1f);
        Button("AButton", true);
        RunFor(0.05f);
        Button("AButton", false);
        Stick(0, 0);
        // The jump type is read right after the press, before the 1.5 s flight.
        Assert.Equal(JumpState.JumpType.Right, rig.Pgva.JumpState.CurJumpType);
        var target = JumpState.JumpMessage.jumpTargetPosition;
        RunFor(1.5f);
        NoExceptions();
        // Landing on a cliff ends in state 9 and Cliff_Idle, not in the ledge hang.
        Assert.Equal(9, rig.PlayerState);
        Assert.True(rig.InState("Cliff_Idle"), rig.Current);
        Assert.Same(cliff, PlayerConst.rCurrentClimbableObject);
        // Having jumped rightward he arrives from the cliff's left, so the catch point is asked
        // for JumpFromDirection.Left at his current position.
        Assert.True(Vector3.Distance(cliff.getCatchPoint(JumpFromDirection.Left, rig.Root.transform.position), rig.Root.transform.position) < 0.01f);
        Stick(0, 0.5f);
        RunFor(0.1f);
        // Half stick up comes through as a vSpeed of 0.5, which shows the cliff controls are live.
        Assert.Equal(0.5f, rig.Animator.GetFloat("vSpeed"));
    }
}
