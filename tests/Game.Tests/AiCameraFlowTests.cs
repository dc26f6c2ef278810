/*
 * Exercises the dolphin's land and water states, the PlayMaker game flow, the GameFlow node graph,
 * a hand-built node FSM agent, the spider's half trajectory and the play timer. Each test builds
 * its objects in code, writes private inspector fields by name through Set, advances the frame
 * loop with Engine.Step or RunFor, then checks positions, active states and flags. Fsm, Checkpoint
 * and Part assemble the PlayMaker graphs the game flow test hands to GameFlowController. Several
 * tests write static state such as Const.player or Timer.playTime before running, and most finish
 * by asserting that Engine.Exceptions stayed empty.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;
using static AiCameraFlowScene;

/// The dolphin, spider and bosses, enemy AI glue, the cameras, game flow and the idle and play timers, each run
/// through the game's own classes by the frame loop.
public class AiCameraFlowTests : FrameTest
{
    [Fact]
    public void DolphinWakesOnLandWalksToTheJumpPointAndLeapsIntoTheWater()
    {
        // Registers an XButton input bound to X before any dolphin component is created.
        Input(("XButton", KeyCode.X));
        LayerMask.SetLayerName(4, "Water");
        // The box is 20×1×20 centred at x 11, y -0.5, so its top lies at y 0 and it spans x 1 to
        // 21; only a body that moves past x 1 is over it, which is what the later x > 1 check
        // relies on.
        var water = new GameObject("Sea") { layer = 4 }.AddComponent<BoxCollider>();
        water.size = new Vector3(20, 1, 20);
        water.center = new Vector3(11, -0.5f, 0);
        var player = new GameObject("Player").transform;
        // Three metres from the origin, inside the 5 m wake radius set below, while (0,0,-6) at
        // six metres is outside it.
        player.position = new Vector3(0, 0, -3);
        var dolphin = Dolphin(DolphinStateType.Land, player, Vector3.zero, new Vector3(0, 0, 20));
        dolphin.GetComponent<Animator>().runtimeAnimatorController = DolphinController();
        var land = dolphin.GetComponent<DolphinLandState>();
        var jumpPoint = new GameObject("JumpPoint").transform;
        jumpPoint.position = new Vector3(0, 0, 3);
        // Yaw 90 makes the jump point face +x, toward the water; the final check allows at most 5
        // degrees between this facing and the dolphin's.
        jumpPoint.rotation = Quaternion.Euler(0, 90, 0);
        Set(land, "jumpPoint", jumpPoint);
        Set(land, "forceValue", 4f);
        // The stand-in physics has no ground to stand on: the body keeps its height as it would on the beach.
        dolphin.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
        Set(land, "wakeUpRadius", 5f);
        Set(land, "checkWaterOffsetHip", 0.5f);
        Set(land, "checkWaterDistance", 1f);
        // A curve from (0,1) to (1,1) is flat at 1 over its whole range.
        Set(land, "linearSpeedWeightInAnim", AnimationCurve.Linear(0, 1, 1, 1));
        // One frame runs before the checks so the components have started.
        Engine.Step();

        Assert.False(dolphin.IsInWater());
        Assert.False(dolphin.CanWakeUp(new Vector3(0, 0, -6)));
        Assert.True(dolphin.CanWakeUp(player.position));
        dolphin.WakeUp();
        // After 0.6 s the dolphin must stand exactly on the jump point at (0,0,3).
        RunFor(0.6f);
        Assert.Equal(new Vector3(0, 0, 3), dolphin.transform.position);
        // Up to 150 frames, stopping as soon as it reports being in water; the assertions below
        // decide whether it got there.
        for (int i = 0; i < 150 && !dolphin.IsInWater(); i++) Engine.Step();

        Assert.Empty(Engine.Exceptions);
        Assert.True(dolphin.IsInWater());
        Assert.True(dolphin.transform.position.x > 1, "leapt over the water");
        Assert.True(Vector3.Angle(jumpPoint.forward, dolphin.transform.forward) <= 5f);
        // Once in water the body no longer uses gravity.
        Assert.False(dolphin.Rigidbody.useGravity);
    }

    [Fact]
    public void DolphinInWaterSwimsToItsPathThenAlongItAndStopsAtItsEnd()
    {
        Input(("XButton", KeyCode.X));
        var player = new GameObject("Player").transform;
        player.position = new Vector3(30, 0, 0);
        // Each leg between the three given points is 8 m long.
        var dolphin = Dolphin(DolphinStateType.Water, player, Vector3.zero, new Vector3(0, 0, 8), new Vector3(8, 0, 8), new Vector3(8, 0, 16));
        var walker = Object.FindObjectOfType<DolphinPathWalker>().transform;
        var animator = dolphin.GetComponent<Animator>();

        RunFor(1f);
        Assert.True(dolphin.IsInWater());
        Assert.True(animator.GetBool("isMoving"));
        Assert.False(dolphin.Rigidbody.isKinematic);
        // A walker x above 0 can only come from moving off the x = 0 line toward (8,0,8).
        Assert.True(walker.position.x > 0, "the A* walker reached the path's start and the path walker set off");

        RunFor(7f);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(new Vector3(8, 0, 16), walker.position);
        // The dolphin only has to be within its slowRadius of the walker, not on it.
        Assert.True(Vector3.Distance(dolphin.transform.position, walker.position) < dolphin.slowRadius);
        Assert.False(animator.GetBool("isMoving"));
        // A stopped dolphin's body is left kinematic.
        Assert.True(dolphin.Rigidbody.isKinematic);
    }

    static PlayMakerFSM Fsm(GameObject go)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        // Every graph built here carries the same name, "FSM".
        fsm.FsmName = "FSM";
        return fsm;
    }

    static GameFlowAction Checkpoint(FsmState state, GameFlowActionType type, GameObject spawn)
    {
        // The action is added to the given state; the Logic checkpoint below passes a null spawn.
        var a = state.AddAction<GameFlowAction>();
        a.typeFsm.Value = type;
        a.spawnPointFsm.Value = spawn;
        return a;
    }

    /// A chapter part's own flow: on "load FSM" its LoadAction passes it when the flow marked it finished, else resets
    /// it to play; playing ends the FSM.
    static FSMController Part(string name)
    {
        var go = new GameObject(name);
        var fsm = Fsm(go);
        fsm.Fsm.AddState("Idle").AddTransition("load FSM", "Load");
        var load = fsm.Fsm.AddState("Load");
        load.AddAction<LoadAction>();
        load.AddTransition("pass FSM", "Passed");
        load.AddTransition("reset FSM", "Play");
        fsm.Fsm.AddState("Passed");
        // Play leaves only on the explicit "done" event, which the test sends itself.
        fsm.Fsm.AddState("Play").AddTransition("done", "End");
        fsm.Fsm.AddState("End");
        return go.AddComponent<FSMController>();
    }

    [Fact]
    public void GameFlowStartsAtACheckpointRestoresThePlayerAndWaitsForThePartsFlow()
    {
        var player = new GameObject("Player");
        // Const.player is written before the flow runs, so the checkpoint has a player to move.
        Const.player = player;
        var camGo = new GameObject("Camera");
        var cam = camGo.AddComponent<ThirdPersonCamera>();
        // The camera component is disabled before its fields are set.
        cam.enabled = false;
        Set(cam, "cameraXform", Child(camGo.transform, "MainCamera"));
        camGo.transform.Find("MainCamera").gameObject.AddComponent<Camera>();
        // The follow point sits 1.5 m above the player's root.
        Set(cam, "followXform", Child(player.transform, "Follow", new Vector3(0, 1.5f, 0)));
        var spawn = new GameObject("Spawn");
        spawn.transform.SetPositionAndRotation(new Vector3(10, 2, 5), Quaternion.Euler(0, 90, 0));

        var intro = Part("Intro");
        var forest = Part("Forest");
        var flowGo = new GameObject("GameFlow");
        var flow = Fsm(flowGo);
        var s = flow.Fsm.AddState("Intro");
        Checkpoint(s, GameFlowActionType.Logic, null);
        s.AddAction<FSMControllerAction>().childFSM = new FsmObject { Value = intro };
        s.AddTransition("FINISHED", "Forest");
        s = flow.Fsm.AddState("Forest");
        Checkpoint(s, GameFlowActionType.File, spawn);
        s.AddAction<FSMControllerAction>().childFSM = new FsmObject { Value = forest };
        s.AddTransition("FINISHED", "Castle");
        Checkpoint(flow.Fsm.AddState("Castle"), GameFlowActionType.RAM, spawn);
        flow.Fsm.StartState = "Intro";
        var controller = flowGo.AddComponent<GameFlowController>();
        controller.startStateName = "Forest";

        RunFor(0.1f);
        Assert.Same(controller, Const.gameFlowController);
        Assert.Equal("Forest", flow.ActiveStateName);
        Assert.Equal(spawn.transform.rotation, player.transform.rotation);
        Assert.Equal(spawn.transform.position, player.transform.position);
        // The spawn is at (10,2,5) facing +x, so the follow point is at (10,3.5,5) and the rig
        // ends 3 m behind it along that facing and 0.5 m above: (7,4,5).
        Assert.Equal(new Vector3(7, 4, 5), camGo.transform.position);
        // Starting at a later checkpoint leaves the earlier part marked Passed while the current
        // part is reset to Play.
        Assert.Equal("Passed", intro.fsmComponent.ActiveStateName);
        Assert.Equal("Play", forest.fsmComponent.ActiveStateName);

        // Ending the forest part marks its controller finished, and the flow's FINISHED transition
        // then moves on to Castle.
        forest.fsmComponent.SendEvent("done");
        RunFor(0.1f);
        Assert.True(forest.finished);
        Assert.Equal("Castle", flow.ActiveStateName);
        Assert.True(controller.finished, "the flow's own controller sees its FSM end");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GameFlowNodesActivateInOrderFromTheEntry()
    {
        var flow = new GameObject("Flow").AddComponent<GameFlow>();
        GameFlowNode Node(string name, GameFlowNode.Importance importance)
        {
            var n = new GameObject(name).AddComponent<GameFlowNode>();
            n.flow = flow;
            n.importance = importance;
            n.useConditionSet = false;
            return n;
        }
        var entry = Node("Entry", GameFlowNode.Importance.Level);
        // The entry is the only node without a predecessor, so it alone is exempt from needing a
        // valid previous node.
        entry.needValidPrevNode = false;
        var part = Node("Part", GameFlowNode.Importance.Part);
        var fight = Node("Fight", GameFlowNode.Importance.Gameplay);
        entry.nextNodes.Add(part);
        part.nextNodes.Add(fight);
        flow.entryNode = entry;

        RunFor(0.2f);
        // Depth counts along the chain from the entry: entry 1, part 2, fight 3.
        Assert.Equal(new[] { 1, 2, 3 }, new[] { entry.depth, part.depth, fight.depth });
        Assert.Same(fight, flow.getCurrNode());
        Assert.True(fight.activated);
        // With an importance given, the lookup returns the current node of that level rather than
        // the deepest one.
        Assert.Same(part, flow.getCurrNode(GameFlowNode.Importance.Part));
        Assert.Same(entry, flow.getCurrNode(GameFlowNode.Importance.Level));
    }

    /// A guard's two nodes, as a subclass of the node FSM would define them (src has none): patrol until alarmed.
    class Guard : Quiet.AI.FSM.FSMAgent
    {
        public bool alarmed;
        public readonly System.Collections.Generic.List<string> log = new System.Collections.Generic.List<string>();
        public class Node : Quiet.AI.FSM.AbstractNode
        {
            public override void onEnter() { base.onEnter(); ((Guard)owner).log.Add("enter " + NodeName); }
            public override void onUpdate() => ((Guard)owner).log.Add("update " + NodeName);
            public override void onExit() { base.onExit(); ((Guard)owner).log.Add("exit " + NodeName); }
        }
        public override void initStateMachine()
        {
            var patrol = new Node { NodeName = "Patrol" };
            var chase = new Node { NodeName = "Chase" };
            // The log's first entry, "enter Patrol", confirms Patrol as the node the machine
            // starts in.
            patrol.init(this, true);
            chase.init(this);
            // The condition reads alarmed on each check, so setting the field is all it takes to
            // switch.
            patrol.transition = new[] { new Quiet.AI.FSM.Transition(patrol, chase) { conditions = new System.Func<bool>[] { () => alarmed } } };
            stateMachine.nodes = new Quiet.AI.FSM.INode[] { patrol, chase };
        }
    }

    [Fact]
    public void NodeFsmAgentEntersItsStartNodeAndFollowsATransitionWhenItsConditionHolds()
    {
        var guard = new GameObject("Guard").AddComponent<Guard>();
        Engine.Step(2);
        guard.alarmed = true;
        Engine.Step(2);
        // Trace: step 1 enters Patrol and updates it, step 2 updates it again; after the alarm,
        // step 3 exits Patrol and enters Chase with no update that frame, and step 4 updates
        // Chase.
        Assert.Equal(new[] { "enter Patrol", "update Patrol", "update Patrol", "exit Patrol", "enter Chase", "update Chase" }, guard.log);
    }

    [Fact]
    public void SpiderHalfTrajectoryFallsFromRestAlongAProjectedTraceReplaysItAfterAResetAndLeavesNoSidewaysDriftFromAnEarlierTrace()
    {
        var trace = new SpiderHalfTrajectory { DoesShowLog = false };
        trace.SetTrace(Vector3.zero, new Vector3(0, 2, 3), Vector3.right, Vector3.up);
        // The projected trace replaces the earlier one; that one had z 3, so the z = 0 check below
        // shows none of it remains.
        trace.SetProjTrace(new Vector3(0, 5, 0), Vector3.zero, 45, Vector3.right, Vector3.down);
        Assert.Equal(new Vector3(5, 0, 0), trace.EndPosition);

        Engine.Step();
        Assert.True(trace.MoveNext());
        Vector3 firstStep = trace.Current;
        Assert.True(firstStep.y < 5 && firstStep.x > 0, "falls from rest while moving forward");
        // A frame is stepped between each MoveNext, as the frame loop would advance it.
        while (trace.MoveNext())
        {
            Assert.Equal(0f, trace.Current.z, 4);
            Engine.Step();
        }
        Assert.Equal(trace.EndPosition, trace.Current);
        trace.Reset();
        trace.MoveNext();
        // After Reset the first point replays exactly.
        Assert.Equal(firstStep, trace.Current);

        // Only the y axis is flipped from down to up, so the same start now goes above 5.
        trace.SetProjTrace(new Vector3(0, 5, 0), Vector3.zero, 45, Vector3.right, Vector3.up);
        Engine.Step();
        trace.MoveNext();
        Assert.True(trace.Current.y > 5, "with its y axis against gravity it is thrown up");
    }

    [Fact]
    public void PlayTimeCountsWhileTheChaptersTimerObjectIsOnAndStopsWithIt()
    {
        // playTime is static, so it is zeroed here before this test counts anything.
        Timer.playTime = 0;
        var timerGo = new GameObject("Timer");
        var timer = timerGo.AddComponent<Timer>();
        timerGo.SetActive(false);
        CreateTimer creator = null;
        Engine.BuildScene(() => (creator = new GameObject("CreateTimer").AddComponent<CreateTimer>()).timer = timerGo);
        Assert.True(timerGo.activeSelf);

        RunFor(1f);
        // One second of frames must land within 0.05 of 1.
        Assert.InRange(Timer.playTime, 0.95f, 1.05f);
        Assert.Equal(Timer.playTime, timer.showThisPlayTime);

        // Disabling the creator switches the timer object off, and playTime stays frozen at its
        // value from that moment.
        creator.enabled = false;
        float at = Timer.playTime;
        RunFor(0.5f);
        Assert.False(timerGo.activeSelf);
        Assert.Equal(at, Timer.playTime);
    }
}
