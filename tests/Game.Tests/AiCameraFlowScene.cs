using EIU;
using RootMotion.FinalIK;
using SWS;
using UnityEngine;

/// Scene pieces for the AI, camera and flow tests: the input manager in the Director scene, and the dolphin with its
/// states, walkers and neck bones as the chapter holds it.
static class AiCameraFlowScene
{
    /// Loads "Director" with the GameUI panels HardInputManager.Start looks up, the input manager itself, and an
    /// EasyInputUtility holding the given actions (name, key) as its inspector list would.
    public static HardInputManager Input(params (string name, KeyCode key)[] actions)
    {
        var eiu = Make<EasyInputUtility>("EasyInputUtility");
        foreach (var (name, key) in actions) eiu.Axes.Add(new EIU_AxisBase { axisName = name, positiveKey = key });
        EasyInputUtility.instance = eiu;
        HardInputManager him = null;
        Engine.RegisterScene("Director", () =>
        {
            var canvas = Child(new GameObject("GameUI").transform, "GameCanvas");
            Child(canvas, "PauseMenu").gameObject.SetActive(false);
            Child(canvas, "Menu").gameObject.SetActive(false);
            him = new GameObject("HardInputManager").AddComponent<HardInputManager>();
        });
        Engine.LoadFirstScene("Director");
        Engine.Step();
        return him;
    }

    /// A component on an asset-built object: no messages, as a helper that only holds data.
    static T Make<T>(string name) where T : Component
    {
        using (Engine.BuildingAssets()) return new GameObject(name).AddComponent<T>();
    }

    public static Transform Child(Transform parent, string name, Vector3 localPos = default)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent, false);
        t.localPosition = localPos;
        return t;
    }

    /// The dolphin as the chapter holds it: Animator, Rigidbody, LookAtIK over a two-bone neck, the three states and
    /// DolphinFSM, a mount point and a door, the A* walker and the path walker (over the given waypoints) as children.
    public static Dolphin Dolphin(DolphinStateType start, Transform player, Vector3 position, params Vector3[] path)
    {
        new GameObject("A*").AddComponent<AstarPath>();
        var pathGo = new GameObject("DolphinPath").AddComponent<PathManager>();
        foreach (var p in path) Child(pathGo.transform, "Waypoint").position = p;

        Dolphin dolphin = null;
        Engine.BuildScene(() =>
        {
            var go = new GameObject("Dolphin");
            go.transform.position = position;
            go.AddComponent<Animator>();
            go.AddComponent<Rigidbody>();
            var ik = go.AddComponent<LookAtIK>();
            var neck = Child(go.transform, "Neck", new Vector3(0, 0.3f, 1));
            var head = Child(neck, "Head", new Vector3(0, 0, 0.8f));
            ik.solver.spine = new[] { new IKSolverLookAt.LookAtBone { transform = neck }, new IKSolverLookAt.LookAtBone { transform = head } };
            ik.solver.head = new IKSolverLookAt.LookAtBone { transform = head };
            go.AddComponent<DolphinLandState>();
            var water = go.AddComponent<DolphinWaterState>();
            Set(water, "mountPoint", Child(go.transform, "MountPoint", new Vector3(0, 0.5f, 0)));
            go.AddComponent<DolphinSlidingState>();
            go.AddComponent<DolphinFSM>();
            var door = Child(go.transform, "Door", new Vector3(1.5f, 0, 0)).gameObject.AddComponent<DoorOfMountable>();
            var astar = Child(go.transform, "AStarWalker", new Vector3(0, 0, -1)).gameObject;
            astar.AddComponent<DolphinAIPath>();
            astar.AddComponent<DolphinAStarWalker>();
            var walker = Child(go.transform, "PathWalker", new Vector3(0, 0, 1)).gameObject;
            walker.AddComponent<splineMove>().pathContainer = pathGo;
            walker.AddComponent<DolphinPathWalker>();
            dolphin = go.AddComponent<Dolphin>();
            dolphin.startStateType = start;
            dolphin.player = player;
            dolphin.cameraTransfrom = new GameObject("Camera").transform;
            dolphin.neckStareRadius = 6;
        });
        return dolphin;
    }

    /// The dolphin's animator states: land idle and walk, the jump start and end, and swimming idle and moving.
    public static UnityEditor.Animations.AnimatorController DolphinController()
    {
        var c = new UnityEditor.Animations.AnimatorController();
        c.AddLayer("Base");
        foreach (var p in new[] { "toJumpStart", "toJumpEnd", "toSlideFlushSuccess", "toSlideFlushFailed" }) c.AddParameter(p, AnimatorControllerParameterType.Trigger);
        c.AddParameter("isMoving", AnimatorControllerParameterType.Bool);
        var sm = c.layers[0].stateMachine;
        var idle = sm.AddState("Land_Idle");
        sm.defaultState = idle;
        var move = sm.AddState("Land_Move");
        var jumpStart = sm.AddState("Land_Jump_Start");
        var waterIdle = sm.AddState("Water_Idle");
        foreach (var s in new[] { idle, move, jumpStart, waterIdle }) s.length = 0.5f;
        var t = idle.AddTransition(move); t.duration = 0.1f; t.AddCondition(UnityEditor.Animations.AnimatorConditionMode.If, 0, "isMoving");
        move.AddTransition(jumpStart).AddCondition(UnityEditor.Animations.AnimatorConditionMode.If, 0, "toJumpStart");
        jumpStart.AddTransition(waterIdle).AddCondition(UnityEditor.Animations.AnimatorConditionMode.If, 0, "toJumpEnd");
        return c;
    }

    public static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        System.Reflection.FieldInfo f = null;
        for (; f == null && type != null; type = type.BaseType)
            f = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        f.SetValue(target, value);
    }
}
