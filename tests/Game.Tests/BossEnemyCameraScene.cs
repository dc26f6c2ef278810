using BehaviorDesigner.Runtime;
using Cinemachine;
using SWS;
using BehaviorDesigner.Runtime.Tasks;
using HutongGames.PlayMaker;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static AiCameraFlowScene;

/// Scene pieces for the bosses, enemies, cameras and idle tests: the music object, the player's agent, FSMs holding
/// flags, enemies with their "Brain" trees, and the boss health bar as the chapter's canvas holds it.
static class BossEnemyCameraScene
{
    /// Wwise state ids the music object posts: group*10 + index, so a test reads which state of a group is set.
    public const int StageGroup = 1, BossGroup = 2, CameraGroup = 3;

    public static InteractiveMusic Music()
    {
        var music = new GameObject("InteractiveMusic").AddComponent<InteractiveMusic>();
        void S(string field, int group, int id) => Set(music, field, new AK.Wwise.State { name = field, groupID = group, ID = group * 10 + id });
        S("StageNone", StageGroup, 0); S("StageAmbient", StageGroup, 1); S("StageFighting", StageGroup, 2);
        S("BossFightNone", BossGroup, 0); S("BossFight2", BossGroup, 3); S("BossFight3", BossGroup, 4);
        S("CameraDefault", CameraGroup, 0); S("CameraPlayer", CameraGroup, 1); S("CameraPuzzle", CameraGroup, 2);
        return music;
    }

    public static int State(int group) => AkSoundEngine.States.TryGetValue((uint)group, out var id) ? (int)id % 10 : -1;

    /// The player's agent as the camera and input calls read it: its health FSM (IsFall, IsDead), the grounder,
    /// under an inactive holder (the agent's own start-up is the player's job).
    public static PlayerGlobalVariableAgent Agent(GameObject player)
    {
        var holder = new GameObject("Agent");
        holder.SetActive(false);
        holder.transform.SetParent(player.transform, false);
        var agent = holder.AddComponent<PlayerGlobalVariableAgent>();
        var health = new GameObject("Health").AddComponent<PlayMakerFSM>();
        health.FsmVariables.AddVariable(new FsmBool("IsFall"));
        health.FsmVariables.AddVariable(new FsmBool("IsDead"));
        agent.PlayerHealthFSM = health;
        agent.GroundFBBIK = holder.AddComponent<RootMotion.FinalIK.GrounderFBBIK>();
        Const.player = player;
        Const.playerGlobalVariableAgent = agent;
        return agent;
    }

    /// A PlayMaker FSM named name holding the given bool variables.
    public static PlayMakerFSM Flags(GameObject go, string name, params string[] bools)
    {
        var fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = name;
        foreach (var b in bools) fsm.FsmVariables.AddVariable(new FsmBool(b));
        return fsm;
    }

    public static FsmBool Flag(PlayMakerFSM fsm, string name) => fsm.FsmVariables.GetFsmBool(name);

    /// A task that keeps its tree running, as an enemy's patrol does.
    public class Patrol : Action
    {
        public override TaskStatus OnUpdate() => TaskStatus.Running;
    }

    /// An enemy as the chapter holds it: a Seeker with its running "Brain" tree (warning level, chasing), its
    /// identity, and its "FSM" with IsDead.
    public static BehaviorTree Enemy(string name, Vector3 at)
    {
        var go = new GameObject(name);
        go.transform.position = at;
        go.AddComponent<Seeker>();
        go.AddComponent<ObjectIdentity>();
        var brain = go.AddComponent<BehaviorTree>();
        brain.BehaviorName = "Brain";
        brain.SetVariable("FltWarningLevel", new SharedFloat());
        brain.SetVariable("IsChasing", new SharedBool());
        brain.SetVariable("FltEndReachedDistance", new SharedFloat { Value = 0.5f });
        brain.AddTask(new Patrol());
        Flags(go, "FSM", "IsDead");
        return brain;
    }

    public static void Warn(BehaviorTree brain, float level, bool chasing)
    {
        brain.SetVariableValue("FltWarningLevel", level);
        brain.SetVariableValue("IsChasing", chasing);
    }

    /// The boss bar on the chapter's canvas: HP, its trail and mask, the boss and chapter names with shadows (TMP
    /// texts with I18NUI), a layout group.
    public static BossHealthBar HealthBar()
    {
        using (Engine.BuildingAssets())
        {
            var fonts = ScriptableObject.CreateInstance<FontDefinition>();
            fonts.fontForLanguageList = new FontForLanguageList();
            Engine.RegisterResource("Fonts/FontDefinitions/Normal", fonts);
        }
        var go = new GameObject("BossHealthBar", typeof(RectTransform), typeof(CanvasGroup));
        Image I(string n) => Child(go.transform, n).gameObject.AddComponent<Image>();
        TextMeshProUGUI T(string n) { var t = Child(go.transform, n).gameObject.AddComponent<TextMeshProUGUI>(); t.gameObject.AddComponent<I18NUI>(); return t; }
        Child(go.transform, "Names").gameObject.AddComponent<VerticalLayoutGroup>();
        var bar = go.AddComponent<BossHealthBar>();
        (bar.HP, bar.HPTransition, bar.HPTransitionMask) = (I("HP"), I("HPTransition"), I("HPTransitionMask"));
        (bar.TMPBossName, bar.TMPBossNameShadow, bar.TMPChapterName, bar.TMPChapterNameShadow) = (T("Boss"), T("BossShadow"), T("Chapter"), T("ChapterShadow"));
        return bar;
    }

    /// The main camera tagged MainCamera with its Cinemachine brain.
    public static CinemachineBrain Brain()
    {
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.AddComponent<Camera>();
        return go.AddComponent<CinemachineBrain>();
    }

    /// A virtual camera of the given priority with its sequencer (added off, so its inspector fields are set before
    /// it wakes).
    public static CameraSequencer Shot(string name, int priority, System.Action<CameraSequencer> setup)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<CinemachineVirtualCamera>().Priority = priority;
        var seq = go.AddComponent<CameraSequencer>();
        setup(seq);
        go.SetActive(true);
        return seq;
    }

    /// An object moved by a spline over the given waypoints in the given seconds.
    public static splineMove Spline(string name, float seconds, params Vector3[] points)
    {
        var path = new GameObject(name + "Path").AddComponent<PathManager>();
        foreach (var p in points) Child(path.transform, "Waypoint").position = p;
        var move = new GameObject(name).AddComponent<splineMove>();
        (move.pathContainer, move.timeValue, move.speed) = (path, TimeValue.time, seconds);
        return move;
    }

    /// The third-person camera as the chapter holds it: the rig "Camera" with the main camera (brain) as its child,
    /// the player's and the bow's virtual cameras, the crosshair in GameUI, following the player's "Follow" point;
    /// the input manager with the right stick and its click, and the settings its sensitivity comes from.
    public static ThirdPersonCamera ThirdPerson(out Transform playerXform, out EIU.EasyInputUtility sticks)
    {
        Input(("RightStickXAxis", KeyCode.None), ("RightStickYAxis", KeyCode.None), ("RightStickButton", KeyCode.JoystickButton9));
        var player = new GameObject("Player");
        playerXform = player.transform;
        sticks = EIU.EasyInputUtility.instance;
        ConfigData.instance = new ConfigData();
        LocalConfigData.instance = new LocalConfigData();
        Agent(player);
        var ui = GameUI.instance;
        ui.aimCross = new GameObject("AimCross");
        ui.aimCrossBG = new GameObject("AimCrossBG");
        ui.aimCross.SetActive(false);
        ui.aimCrossBG.SetActive(false);

        var rig = new GameObject("Camera");
        rig.SetActive(false);
        var cam = rig.AddComponent<ThirdPersonCamera>();
        var main = Child(rig.transform, "MainCamera").gameObject;
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        main.AddComponent<CinemachineBrain>();
        Set(cam, "cameraXform", main.transform);
        Set(cam, "followXform", Child(player.transform, "Follow", new Vector3(0, 1.5f, 0)));
        var one = new AnimationCurve(new Keyframe(0, 1), new Keyframe(10, 1));
        Set(cam, "lerpCurve", one);
        Set(cam, "freeRotationCurve", one);
        Set(cam, "stickValueCurve", new AnimationCurve(new Keyframe(0, 0.1f), new Keyframe(10, 0.1f)));
        Set(cam, "lerpSmooth", 3f);
        Set(cam, "collitionLayerMask", (LayerMask)1);
        cam.lookPlayerCamera = new GameObject("LookPlayerCam");
        cam.lookPlayerCamera.AddComponent<CinemachineVirtualCamera>();
        cam.shootCamera = new GameObject("ShootCam");
        cam.shootCamera.AddComponent<CinemachineVirtualCamera>().Priority = 20;
        cam.shootCamera.SetActive(false);
        rig.SetActive(true);
        return cam;
    }

    public static void Stick(EIU.EasyInputUtility sticks, string axis, float value) => sticks.Axes.Find(a => a.axisName == axis).axis = value;

    /// The horizontal direction from the camera rig to the player's follow point.
    public static Vector3 Facing(ThirdPersonCamera cam, Transform player)
    {
        var d = player.Find("Follow").position - cam.transform.position;
        d.y = 0;
        return d.normalized;
    }

    public static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
        => Xunit.Assert.True(Vector3.Distance(expected, actual) <= within, $"expected {expected}, got {actual}");
}
