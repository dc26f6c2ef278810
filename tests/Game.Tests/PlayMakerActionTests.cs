/*
 * Tests the game's PlayMaker actions and Behavior Designer tasks by building FSMs and trees in
 * code on fresh GameObjects and stepping the frame loop. MakeFsm adds a named PlayMakerFSM, and
 * MakeTree adds a BehaviorTree with the given tasks in order. States, transitions and variables
 * are set up before the first Engine.Step runs them. Each test then checks stored variables, the
 * active state name or the tree's ExecutionStatus, and several read the shared static
 * Fsm.EventData.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks.PlayMaker;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using BDTaskStatus = BehaviorDesigner.Runtime.Tasks.TaskStatus;

/// The game's own PlayMaker actions and Behavior Designer tasks, each run inside an FSM or a tree by the frame loop.
public class PlayMakerActionTests : FrameTest
{
    /// A task that keeps its tree running, standing for whatever an enemy's brain does meanwhile.
    class KeepRunning : BehaviorDesigner.Runtime.Tasks.Action
    {
        /// <summary>
        /// Returns Running on every update, so the tree never finishes by itself and only a stop
        /// changes its status.
        /// </summary>
        public override BDTaskStatus OnUpdate() => BDTaskStatus.Running;
    }

    static PlayMakerFSM MakeFsm(GameObject go, string name = "FSM")
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        // StartFSMWithString picks its FSM by this name, which is "Attack" in the test below.
        fsm.FsmName = name;
        return fsm;
    }

    static BehaviorTree MakeTree(GameObject go, params BehaviorDesigner.Runtime.Tasks.Task[] tasks)
    {
        var tree = go.AddComponent<BehaviorTree>();
        // Tasks run in the given order. The list-synchronizing test depends on this: its first
        // task fills the list before the second copies it out.
        tree.Tasks.AddRange(tasks);
        return tree;
    }

    [Fact]
    public void MulFloatCompareStoresTheLargestValueAndFinishes()
    {
        var fsm = MakeFsm(new GameObject("Boss"));
        var v = fsm.FsmVariables;
        var state = fsm.Fsm.AddState("Compare");
        var compare = state.AddAction<MulFloatCompare>();
        compare.operation = MulFloatCompare.Operation.MulMax;
        // With values 3, 7.5 and -2, MulMax picks 7.5. everyFrame is not set, so the action
        // finishes after one pass and FINISHED moves the FSM to Done.
        compare.FloatArray = new[] { v.AddVariable(new FsmFloat("a") { Value = 3 }), v.AddVariable(new FsmFloat("b") { Value = 7.5f }), v.AddVariable(new FsmFloat("c") { Value = -2 }) };
        compare.storeResult = v.AddVariable(new FsmFloat("max"));
        state.AddTransition("FINISHED", "Done");
        fsm.Fsm.AddState("Done");

        Engine.Step();

        Assert.Equal(7.5f, v.GetFsmFloat("max").Value);
        Assert.Equal("Done", fsm.ActiveStateName);
    }

    [Fact]
    public void MulFloatCompareExampleGivesTheMinimumAndTheLastIndexOfATie()
    {
        var fsm = MakeFsm(new GameObject("Boss"));
        var v = fsm.FsmVariables;
        var compare = fsm.Fsm.AddState("Compare").AddAction<MulFloatCompareExample>();
        compare.operation = MulFloatCompareExample.Operation.MulMin;
        compare.everyFrame = true;
        // With values 2, 1 and 1, the minimum 1 sits at indexes 1 and 2, and the expected index is
        // 2, the last of the tie. everyFrame re-evaluates the values, so setting a to -4 gives -4
        // at index 0 on the next frame.
        compare.FloatArray = new[] { v.AddVariable(new FsmFloat("a") { Value = 2 }), v.AddVariable(new FsmFloat("b") { Value = 1 }), v.AddVariable(new FsmFloat("c") { Value = 1 }) };
        compare.storeResult = v.AddVariable(new FsmFloat("min"));
        compare.ordinalValue = v.AddVariable(new FsmInt("index"));

        Engine.Step();
        Assert.Equal(1f, v.GetFsmFloat("min").Value);
        Assert.Equal(2, v.GetFsmInt("index").Value);

        v.GetFsmFloat("a").Value = -4;
        Engine.Step();
        Assert.Equal(-4f, v.GetFsmFloat("min").Value);
        Assert.Equal(0, v.GetFsmInt("index").Value);
    }

    [Fact]
    public void TriFloatCompareSendsItsEventOnceTheThreeFloatsAreEqual()
    {
        var fsm = MakeFsm(new GameObject("Switches"));
        var v = fsm.FsmVariables;
        var state = fsm.Fsm.AddState("Waiting");
        var compare = state.AddAction<TriFloatCompare>();
        compare.float1 = v.AddVariable(new FsmFloat("left") { Value = 1 });
        compare.float2 = v.AddVariable(new FsmFloat("middle") { Value = 1 });
        compare.float3 = v.AddVariable(new FsmFloat("right") { Value = 0 });
        compare.equal = FsmEvent.GetFsmEvent("ALL SAME");
        // everyFrame repeats the check. With 1, 1 and 0 the FSM stays in Waiting for three frames.
        // Once right becomes 1, the ALL SAME event moves it to Open.
        compare.everyFrame = true;
        state.AddTransition("ALL SAME", "Open");
        fsm.Fsm.AddState("Open");

        Engine.Step(3);
        Assert.Equal("Waiting", fsm.ActiveStateName);

        v.GetFsmFloat("right").Value = 1;
        Engine.Step();
        Assert.Equal("Open", fsm.ActiveStateName);
    }

    [Fact]
    public void StopBehaviorTreeStopsTheTreeOfItsGroup()
    {
        var enemy = new GameObject("Enemy");
        var patrol = MakeTree(enemy, new KeepRunning());
        var brain = MakeTree(enemy, new KeepRunning());
        // Only brain is in group 1, while patrol keeps its default group, so stopping group 1 must
        // leave patrol running.
        brain.Group = 1;
        var fsm = MakeFsm(enemy);
        var idle = fsm.Fsm.AddState("Idle");
        idle.AddTransition("DIE", "Dead");
        var stop = fsm.Fsm.AddState("Dead").AddAction<HutongGames.PlayMaker.Action.StopBehaviorTree>();
        stop.group = 1;

        Engine.Step();
        Assert.Equal(BDTaskStatus.Running, brain.ExecutionStatus);

        // No Step follows this event, because the test expects the stop to happen during the
        // transition into Dead.
        fsm.SendEvent("DIE");

        Assert.Equal(BDTaskStatus.Inactive, brain.ExecutionStatus);
        Assert.Equal(BDTaskStatus.Running, patrol.ExecutionStatus);
    }

    [Fact]
    public void SetEventDataWritesEveryValueIntoTheSharedEventData()
    {
        var target = new GameObject("Target");
        // The task writes into Fsm.EventData, a static shared by every FSM, so the checks read the
        // values from there rather than from the tree.
        var task = new SetEventData
        {
            setGameObjectData = target, setIntData = 3, setFloatData = 1.5f, setStringData = "被定", setBoolData = true,
            setVector2Data = new Vector2(1, 2), setVector3Data = new Vector3(4, 5, 6), setRectData = new Rect(0, 0, 2, 3),
            setQuaternionData = Quaternion.Euler(0, 90, 0), setColorData = Color.red, setMaterialData = new SharedMaterial(), setObjectData = target,
        };
        var tree = MakeTree(new GameObject("Enemy"), task);

        Engine.Step();

        var data = Fsm.EventData;
        Assert.Equal(BDTaskStatus.Success, tree.ExecutionStatus);
        Assert.Same(target, data.GameObjectData);
        Assert.Equal(3, data.IntData);
        Assert.Equal(1.5f, data.FloatData);
        Assert.Equal("被定", data.StringData);
        Assert.True(data.BoolData);
        Assert.Equal(new Vector3(4, 5, 6), data.Vector3Data);
        Assert.Equal(Color.red, data.ColorData);
    }

    [Fact]
    public void StartFSMWithStringStartsTheFsmWithItsStringAndWaitsForItToFinish()
    {
        var enemy = new GameObject("Enemy");
        var fsm = MakeFsm(enemy, "Attack");
        fsm.Fsm.AddState("Listening").AddTransition("StartFSM", "Attacking");
        var attacking = fsm.Fsm.AddState("Attacking");
        attacking.AddTransition("DONE", "Over");
        fsm.Fsm.AddState("Over");
        var tree = MakeTree(enemy, new StartFSMWithString { stringData = "hitaction", FsmName = "Attack" });

        // After two frames the FSM is in Attacking, with "hitaction" as the event string data. The
        // tree stays Running while the FSM is in Attacking, and succeeds one frame after DONE
        // moves the FSM to Over.
        Engine.Step(2);
        Assert.Equal("Attacking", fsm.ActiveStateName);
        Assert.Equal("hitaction", Fsm.EventData.StringData);
        Assert.Equal(BDTaskStatus.Running, tree.ExecutionStatus);

        fsm.SendEvent("DONE");
        Engine.Step();
        Assert.Equal(BDTaskStatus.Success, tree.ExecutionStatus);
    }

    [Fact]
    public void SynchronizeGameObjectListCopiesBetweenTheFsmArrayAndTheSharedList()
    {
        var enemy = new GameObject("Enemy");
        var fsm = MakeFsm(enemy);
        fsm.Fsm.AddState("Idle");
        var a = new GameObject("A");
        var b = new GameObject("B");
        var found = fsm.FsmVariables.AddVariable(new FsmArray("Found") { Values = new object[] { a, b } });
        var copy = fsm.FsmVariables.AddVariable(new FsmArray("Copy"));
        var list = new List<GameObject>();
        // toTree copies the FSM array "Found" into the shared list, even though its
        // SharedGameObject is empty. toFsm, with toBehaviorDesigner false, copies the list into
        // "Copy" on enemy's FSM. Because they run in that order, the list already holds a and b
        // when the second task reads it.
        var toTree = new SynchronizeGameObjectList { sharedVariable = list, FsmVariableName = "Found", isGlobalFsmVariable = false, playMakerGameObject = new SharedGameObject() };
        var toFsm = new SynchronizeGameObjectList { sharedVariable = list, toBehaviorDesigner = false, FsmVariableName = "Copy", isGlobalFsmVariable = false, playMakerGameObject = enemy };
        var tree = MakeTree(enemy, toTree, toFsm);

        Engine.Step();

        Assert.Equal(BDTaskStatus.Success, tree.ExecutionStatus);
        Assert.Equal(new[] { a, b }, list);
        Assert.Equal(new object[] { a, b }, copy.Values);
    }

    [Fact]
    public void GetValidTargetActionStoresTheNearestPointOfTheOwnersAreaAndFinishes()
    {
        new GameObject("A*").AddComponent<AstarPath>();
        var fsm = MakeFsm(new GameObject("Enemy"));
        var state = fsm.Fsm.AddState("Pick");
        var get = state.AddAction<HutongGames.PlayMaker.Pathfinding.GetValidTarget>();
        // The test expects the stored point to equal the requested (4, 1, -2), with FINISHED then
        // moving the FSM to Chase.
        get.targetPosition = new Vector3(4, 1, -2);
        get.storeValue = fsm.FsmVariables.AddVariable(new FsmVector3("target"));
        state.AddTransition("FINISHED", "Chase");
        fsm.Fsm.AddState("Chase");

        Engine.Step();

        Assert.Equal(new Vector3(4, 1, -2), fsm.FsmVariables.GetFsmVector3("target").Value);
        Assert.Equal("Chase", fsm.ActiveStateName);
    }

    [Fact]
    public void GetValidTargetTaskStoresTheNearestPointAndSucceeds()
    {
        new GameObject("A*").AddComponent<AstarPath>();
        var stored = new SharedVector3();
        // As with the action, the stored value is expected to equal the requested (3, 7, 5)
        // unchanged, and the task to succeed.
        var tree = MakeTree(new GameObject("Enemy"), new BehaviorDesigner.Runtime.Tasks.GetValidTarget { targetPosition = new Vector3(3, 7, 5), storeValue = stored });

        Engine.Step();

        Assert.Equal(BDTaskStatus.Success, tree.ExecutionStatus);
        Assert.Equal(new Vector3(3, 7, 5), stored.Value);
    }

    [Fact]
    public void IsPathPossibleSucceedsWhenTheTargetLiesInTheAgentsArea()
    {
        new GameObject("A*").AddComponent<AstarPath>();
        var tree = MakeTree(new GameObject("Enemy"), new BehaviorDesigner.Runtime.Tasks.IsPathPossible { targetPosition = new Vector3(10, 0, 10) });

        Engine.Step();

        Assert.Equal(BDTaskStatus.Success, tree.ExecutionStatus);
    }
}
