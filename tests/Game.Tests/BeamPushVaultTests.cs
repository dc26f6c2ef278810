using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerScene;

/// The player's ground jobs: balance beam, push, vault, edge drop, wind and god mode.
public class BeamPushVaultTests : FrameTest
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

    // ---- push a box ----
    /// The push states: Push → PushBegin → PushBox (PushControl), End → Idle.
    static void PushStates(PlayerRig rig)
    {
        var begin = rig.AddState(rig.Base, "PushBegin", "Push", 0.4f);
        var push = rig.AddState(rig.Base, "PushBox", "Push", 1f, 1f, true, typeof(PushControl));
        foreach (var s in rig.Standing) rig.Link(s, begin, "Push").duration = 0.1f; // CaseBox lines the player up during the blend
        var t = begin.AddTransition(push); t.hasExitTime = true; t.exitTime = 1f;
        foreach (var s in new[] { begin, push }) rig.Link(s, rig.State("Idle"), "End");
        rig.Pgva.BoxPusher = Child(rig.Agent, "BoxPusher");
        rig.Pgva.BoxPusher.SetActive(false);
        var checker = Child(rig.Agent, "InteractiveChecker");
        checker.AddComponent<CapsuleCollider>().isTrigger = true;
        checker.AddComponent<InteractiveChecker>();
    }

    /// A box (layer "Interactive", 1 m) whose near face is at z 0.5, that slides along z only, with the player's
    /// push slot behind it and a PushStopControl zone around it.
    static CaseBox Box()
    {
        var go = Ground(new Vector3(0, 1, 1), Vector3.one, InteractiveLayer, "CaseBox");
        var body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        var box = go.AddComponent<CaseBox>();
        box.Rigid = body;
        box.LockPosX = true;
        box.PushSound = Child(go, "PushSound").AddComponent<AkEvent>();
        box.PlayerPos = new[] { new Vector3(0.05f, 0, 0.1f), new Vector3(0, 0, 1.9f), new Vector3(-0.9f, 0, 1), new Vector3(0.9f, 0, 1) }
            .Select((p, i) => { var slot = Child(go, "Slot" + i); slot.transform.position = p; return slot.transform; }).ToArray();
        var zone = new GameObject("PushZone");
        zone.transform.position = new Vector3(0, 0.5f, 1);
        zone.AddComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<PushStopControl>().canForwardMove = true;
        return box;
    }

    [Fact]
    public void PushingABoxWalksThePlayerBehindItAndLocksTheBoxToItsAxis()
    {
        Floor();
        var box = Box();
        var rig = Build(new Vector3(0, 0, -1), PushStates);
        Stick(0, 1);
        RunFor(0.65f);
        Assert.True(rig.InState("PushBegin"), rig.Current);
        Assert.True(box.IsActivate);
        Assert.Same(box.gameObject, PlayerConst.rCurrentInteractive);
        Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation, box.RigidBody.constraints);
        RunFor(0.3f);
        Assert.True(rig.InState("PushBox"), rig.Current);
        Assert.Equal(0.1f, box.RigidBody.mass);
        Assert.True(rig.Pgva.BoxPusher.activeSelf);
        Assert.True(rig.Animator.GetBool("CanMove"));
        Assert.Equal(0f, rig.Root.transform.position.x, 3);
        Assert.Equal(1f, rig.Body.velocity.z, 1);
        Stick(0, 0);
        for (int i = 0; i < 10 && !rig.InState("Idle"); i++) Engine.Step(); // let go: back to standing
        NoExceptions();
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.False(box.IsActivate);
        Assert.False(PlayerConst.rInteracting);
        Assert.Equal(RigidbodyConstraints.FreezeAll, box.RigidBody.constraints);
        Assert.Equal(box.RigidMass, box.RigidBody.mass);
    }

    // ---- vault and mantle ----
    static readonly Type[] ThrowControls = { typeof(ThrowControl0), typeof(ThrowControl1), typeof(ThrowControl2), typeof(ThrowControl3), typeof(ThrowControl4) };

    /// Throw (with ThrowState n) → Throw n (ThrowControl n, a clip that climbs 1.3 m and goes 1 m forward) → ThrowEnd → Idle.
    static void ThrowStates(PlayerRig rig)
    {
        GrabProbe(rig);
        var end = rig.AddState(rig.Base, "ThrowEnd", "Normal", 0.2f, 0f, false, typeof(throwControlEnd));
        for (int n = 0; n < ThrowControls.Length; n++)
        {
            var s = rig.AddState(rig.Base, "Throw" + n, "Throw", 1f, 0f, false, ThrowControls[n]);
            ((AnimationClip)s.motion).averageSpeed = new Vector3(0, 1.3f, 1f);
            rig.FromStanding(s, "Throw", "ThrowState", n);
            var t = s.AddTransition(end); t.hasExitTime = true; t.exitTime = 1f;
        }
        var back = end.AddTransition(rig.State("Idle")); back.hasExitTime = true; back.exitTime = 1f;
    }

    /// ThrowDets[11], the jump grab's top probe (ThrowDetect5), which the builder's Throw group lacks.
    static void GrabProbe(PlayerRig rig)
    {
        var go = Child(rig.Detectors.gameObject, "Throw11");
        go.transform.localPosition = new Vector3(0, 2.2f, 0);
        var d = go.AddComponent<DetectorPhysics>();
        d.detectorSet = rig.Detectors; d.type = DetectorPhysicsType.Ray; d.direction = Vector3.forward; d.maxDistance = 0.6f; d.layerMask = DetectMask;
        d.groupIds.Add(rig.Detectors.groups.First(g => g.name == "Throw").guid);
    }

    /// A wall 2 m wide whose near face is at z 0.6 and whose top is at `top`, `depth` deep, on a floor.
    static void Wall(float top, float depth)
    {
        Floor();
        Ground(new Vector3(0, top, 0.6f + depth / 2), new Vector3(2, top, depth), name: "Wall");
    }

    [Fact]
    public void AButtonAtAWaistHighWallVaultsThePlayerOntoIt()
    {
        Wall(0.9f, 2f);
        var rig = Build(Vector3.zero, ThrowStates);
        Stick(0, 1);
        Button("AButton", true);
        RunFor(0.1f);
        Assert.True(rig.InState("Throw2"), rig.Current);
        Assert.Equal(0.9f, PlayerConst.rTargetDisV, 3);
        Assert.True(Vector3.Distance(new Vector3(0, 0.25f, 0.57f), PlayerConst.rTargetPosition) < 0.01f);
        Button("AButton", false);
        Stick(0, 0);
        RunFor(2f);
        NoExceptions();
        Assert.True(rig.InState("Idle") || rig.InState("Move"), rig.Current);
        Assert.False(PlayerConst.rInteracting);
        Assert.Equal(0.9f, rig.Root.transform.position.y, 2);
        Assert.True(rig.Root.transform.position.z > 0.8f);
    }

    /// ThrowDetect2 reads the top's height from the probe it cast (ThrowDets[6]); it read ThrowDets[5], 0.8 m too
    /// high, so a thin fence whose top the probe misses passed as a ledge at floor height.
    [Fact]
    public void AThinFenceIsNoLedgeToVaultOnto()
    {
        Wall(0.9f, 0.1f);
        Ground(new Vector3(0, 0.1f, 3f), new Vector3(2, 0.1f, 4.6f), name: "Step"); // a step behind it, 0.1 high
        var rig = Build(Vector3.zero, ThrowStates);
        Stick(0, 1);
        Button("AButton", true);
        RunFor(0.1f);
        NoExceptions();
        Assert.False(rig.Animator.GetBool("Throw"));
        Assert.Equal(6, rig.PlayerState);
    }

    // ---- edge drop ----
    /// A platform ending at z 1.8 with a ledge lip (ClimbableEdge, a trigger facing back into the platform) from 1.8
    /// to 2.0, the pose table the edge reads, and the edge states: FallDown → EdgeBegin → EdgeDown → Idle, Back → EdgeBack → Idle.
    static ClimbableEdge EdgeScene()
    {
        Ground(new Vector3(0, 0, -4.1f), new Vector3(4, 1, 11.8f), name: "Platform");
        Ground(new Vector3(0, -3, 0), new Vector3(40, 1, 40), name: "Below");
        var pose = new GameObject("PlayerPoseOffset").AddComponent<PlayerPoseOffset>();
        pose.offsetDataArray = new[] { "Climb", "Jump" }.Select(n => new PlayerPoseOffsetData { name = n, toHands = 2f, toWall = 0.3f, toLeft = 0.3f, toRight = 0.3f }).ToArray();
        var go = new GameObject("Edge") { layer = ClimbGrabLayer };
        go.transform.rotation = Quaternion.LookRotation(Vector3.back);
        go.transform.position = new Vector3(0, -0.1f, 1.9f);
        go.AddComponent<BoxCollider>().size = new Vector3(4, 0.2f, 0.2f);
        var edge = go.AddComponent<ClimbableEdge>();
        edge.IsStatic = false;
        edge.leftChains = edge.rightChains = edge.upChains = edge.downChains = edge.backwardChains = new ClimbableObject[0];
        return edge;
    }

    static void EdgeStates(PlayerRig rig)
    {
        // The EdgeDown probe sees the ledge's trigger (the inspector sets it to collide with triggers).
        rig.Detectors.GetComponentsInChildren<DetectorPhysics>().First(d => d.name == "EdgeDown").queryTriggerInteraction = QueryTriggerInteraction.Collide;
        var begin = rig.AddState(rig.Base, "EdgeBegin", "Edge", 1f, 0f, false, typeof(EdgeBeginControl));
        var down = rig.AddState(rig.Base, "EdgeDown", "Edge", 1f, 0f, false, typeof(EdgeDownControl));
        var back = rig.AddState(rig.Base, "EdgeBack", "Edge", 0.5f, 0f, false, typeof(EdgeBackControl));
        rig.FromStanding(begin, "FallDown");
        rig.Link(begin, back, "Back");
        foreach (var (from, to) in new[] { (begin, down), (down, rig.State("Idle")), (back, rig.State("Idle")) })
        {
            var t = from.AddTransition(to); t.hasExitTime = true; t.exitTime = 1f;
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WalkingSlowlyToALedgeLowersThePlayerOverItOrStepsBack(bool pullBack)
    {
        var edge = EdgeScene();
        var rig = Build(new Vector3(0, 0, 0.5f), EdgeStates);
        Stick(0, 0.5f);
        for (int i = 0; i < 120 && !rig.InState("EdgeBegin"); i++) Engine.Step();
        Assert.True(rig.InState("EdgeBegin"), rig.Current);
        Assert.Same(edge, PlayerConst.rCurrentClimbableObject);
        Assert.True(rig.Body.isKinematic);
        Assert.Contains(rig.Animator.GetInteger("InteractiveState"), new[] { (int)PlayerConst.InteractiveState.EdgeBegin, (int)PlayerConst.InteractiveState.EdgeBegin2 });
        var pinned = PlayerConst.rTargetPosition;
        Assert.Equal(pinned, rig.Root.transform.position);
        Assert.True(Vector3.Angle(rig.Root.transform.forward, Vector3.forward) < 1f);
        Stick(0, pullBack ? -1 : 0);
        RunFor(0.3f);
        Assert.Equal(pullBack, rig.InState("EdgeBack"));
        Stick(0, 0);
        RunFor(2f);
        NoExceptions();
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.False(PlayerConst.rInteracting);
        Assert.False(rig.Animator.GetBool("Back"));
        if (!pullBack) Assert.Equal(0, rig.Animator.GetInteger("EntryType"));
    }

    // ---- wind field ----
    [Fact]
    public void AWindFieldTurnsAStandingPlayerIntoItAndPushesIt()
    {
        Floor();
        var wind = new GameObject("Wind") { tag = "Wind" };
        wind.transform.rotation = Quaternion.Euler(0, 90, 0); // blows toward +x
        wind.transform.position = new Vector3(0, 1, 0);
        wind.AddComponent<BoxCollider>().size = new Vector3(20, 4, 20);
        wind.GetComponent<BoxCollider>().isTrigger = true;
        var fsm = wind.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "风场";
        fsm.FsmVariables.AddVariable(new HutongGames.PlayMaker.FsmVector3("WindForce") { Value = new Vector3(0, 0, 2) });
        var rig = Build(Vector3.zero, r => r.Root.AddComponent<WindFieldDetect>().WindDetectSwitch = true);
        RunFor(0.5f);
        var x = rig.Root.transform.position.x;
        RunFor(1f);
        NoExceptions();
        Assert.True(rig.Pgva.InWind);
        Assert.Equal(5f, rig.Animator.GetFloat("IdleLeg"));
        Assert.True(Vector3.Angle(rig.Root.transform.forward, Vector3.right) < 1f);
        Assert.Equal(1.5f, rig.Root.transform.position.x - x, 1); // 2 m/s × 0.75 standing
    }

    // ---- console ----
    /// The console's godMode plays GodAngle (GodAngleState takes control and physics away) after TransSubClear puts
    /// the animated child back on its root: at the identity rotation (it wrote the zero quaternion).
    [Fact]
    public void TheConsolesGodModeEntersTheFreeCameraStateWithTheBodyBackOnItsRoot()
    {
        Floor();
        var rig = Build(Vector3.zero, r => r.AddState(r.Base, "GodAngle", "", 1f, 0f, true, typeof(GodAngleState)));
        ConsoleCommands.InitAllCommands();
        rig.Agent.transform.localRotation = Quaternion.Euler(0, 30, 0);
        rig.Agent.transform.localPosition = new Vector3(0.2f, 0, 0);
        Assert.True(DevConsole.Console.Run("godMode"));
        RunFor(0.1f);
        NoExceptions();
        Assert.True(rig.InState("GodAngle"), rig.Current);
        Assert.True(rig.Pgva.GetDisableControl());
        Assert.True(rig.Body.isKinematic);
        Assert.False(rig.CameraRig.GetComponent<ThirdPersonCamera>().enabled);
        Assert.Equal(Vector3.zero, rig.Agent.transform.localPosition);
        Assert.Equal(Quaternion.identity, rig.Agent.transform.localRotation);
    }
}
