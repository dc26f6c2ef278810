using System;
using System.Collections.Generic;
using System.Reflection;
using AnimatorUtils;
using EIU;
using GartaLio.ObmeLio;
using HutongGames.PlayMaker;
using UnityEditor.Animations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// The objects the input jobs' scenes hold, with the fields their inspectors set: the Director's HardInputManager
/// and EasyInputUtility, the keyboard controls menu, and CInputManager with its joystick maps.
static class InputScene
{
    public static readonly Texture2D CursorShown = new Texture2D(1, 1), CursorHidden = new Texture2D(1, 1);

    /// A new start of the program: the game's plain (non-Unity) singletons are gone until the scene's Awake makes them.
    public static void NewProcess()
    {
        Data.instance = null; HandleData.instance = null; CollectionData.instance = null; ConfigData.instance = null;
        LocalConfigData.instance = null; SaveEasyInputUtility.instance = null; PlayerConst.rDisableInput = false;
        EasyInputUtility.instance = null; EasyAudioUtility.instance = null; EIU_ControlsMenu.instance = null;
    }

    static EIU_AxisBase Axis(string name, KeyCode positive, KeyCode negative = KeyCode.None) => new EIU_AxisBase
    {
        axisName = name, pKeyDescription = name + "+", nKeyDescription = negative == KeyCode.None ? "" : name + "-",
        positiveKey = positive, negativeKey = negative,
    };

    /// EasyInputUtility's axes as its inspector lists them (also its defaults copy).
    public static List<EIU_AxisBase> Bindings() => new List<EIU_AxisBase>
    {
        Axis("LeftStickXAxis", KeyCode.D, KeyCode.A), Axis("LeftStickYAxis", KeyCode.W, KeyCode.S),
        Axis("AButton", KeyCode.Space), Axis("BButton", KeyCode.LeftShift), Axis("XButton", KeyCode.J), Axis("YButton", KeyCode.K),
        Axis("LeftBumperButton", KeyCode.C), Axis("RightBumperButton", KeyCode.E),
        Axis("LeftTriggerAxis", KeyCode.Q), Axis("RightTriggerAxis", KeyCode.R),
    };

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static EasyInputUtility AddEasyInputUtility(string name = "EasyInputUtility")
    {
        var eiu = new GameObject(name).AddComponent<EasyInputUtility>();
        eiu.Axes = Bindings();
        eiu.AxesCopy = Bindings();
        return eiu;
    }

    /// Starts the program on the Director scene: GameUI's canvas (pause menu and menu closed, a raycaster),
    /// EasyInputUtility and the HardInputManager; `more` adds objects to the same scene. Steps the first frame.
    public static HardInputManager Director(Action more = null)
    {
        NewProcess();
        HardInputManager manager = null;
        Engine.RegisterScene("Director", () =>
        {
            var canvas = Child(new GameObject("GameUI"), "GameCanvas");
            canvas.AddComponent<GraphicRaycaster>();
            Child(canvas, "PauseMenu", false);
            Child(canvas, "Menu", false);
            AddEasyInputUtility();
            manager = new GameObject("HardInputManager").AddComponent<HardInputManager>();
            manager.cursorTexture = CursorShown;
            manager.cursorTextureHidden = CursorHidden;
            more?.Invoke();
        });
        Engine.LoadFirstScene("Director");
        Engine.Step();
        return manager;
    }

    public static GameObject PauseMenu => GameObject.Find("GameUI").transform.Find("GameCanvas/PauseMenu").gameObject;

    /// The keyboard controls panel on "MenuCanvas": EIU_ControlsMenu and CreateKeyBoardButtons with the row prefab,
    /// the list, the "press a key" dialog (with its cancel button), the overwrite prompt (yes/no), restore and back
    /// buttons; "Main Camera" holds the click effect "Quad". Built into the loaded scene; steps a frame.
    public static EIU_ControlsMenu ControlsMenu()
    {
        var font = ScriptableObject.CreateInstance<FontDefinition>();
        font.fontForLanguageList = new FontForLanguageList();
        Engine.RegisterResource("Fonts/FontDefinitions/Normal", font);
        GameObject prefab;
        using (Engine.BuildingAssets())
        {
            prefab = new GameObject("Axis Prefab");
            var row = prefab.AddComponent<EIU_AxisButton>();
            var name = Child(prefab, "Axis Name");
            row.axisName_text = name.AddComponent<Text>();
            row.translator = name.AddComponent<I18NUI>();
            row.keyName_text = Child(prefab, "Key Name").AddComponent<Text>();
            var button = prefab.AddComponent<Button>();
            button.onClick.AddPersistentListener(row, nameof(EIU_AxisButton.RebindAxis), PersistentListenerMode.Object, button);
        }
        EIU_ControlsMenu menu = null;
        Engine.BuildScene(() =>
        {
            Child(new GameObject("Main Camera"), "Quad", false);
            var canvas = new GameObject("MenuCanvas");
            menu = canvas.AddComponent<EIU_ControlsMenu>();
            var create = canvas.AddComponent<CreateKeyBoardButtons>();
            create.axisPrefab = prefab;
            create.controlsList = Child(canvas, "ControlsList").transform;
            create.mouse = Child(canvas, "Mouse").transform;
            var dialog = Child(canvas, "RebindDialog", false);
            create.rebBtn = dialog.AddComponent<EIU_RebindButton>();
            DialogButton<RebindDialogCancel>(dialog, "Cancel");
            create.coverageReminding = Child(canvas, "CoverageReminding", false);
            DialogButton<CoverageRemindingYes>(create.coverageReminding, "Yes");
            DialogButton<CoverageRemindingNo>(create.coverageReminding, "No");
            create.restoreButton = DialogButton<RebindDialogRestore>(canvas, "Restore");
            Child(canvas, "Back").AddComponent<ReturnInterface>();
        });
        Engine.Step();
        return menu;
    }

    static GameObject DialogButton<T>(GameObject parent, string name) where T : Component
    {
        var go = Child(parent, name);
        Child(go, "ButtonName").AddComponent<Text>();
        go.AddComponent<Button>();
        go.AddComponent<T>();
        return go;
    }

    public static EIU_AxisButton Row(EIU_ControlsMenu menu, string axisName, bool negative = false)
        => Array.Find(menu.eIU_AxisButtons, r => r.axisName == axisName && r.negativeKey == negative);

    public static void Click(GameObject go) => go.GetComponent<Button>().onClick.Invoke();

    /// Presses a key for one frame and lets it go in the next.
    public static void Tap(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
        Engine.Step();
    }

    public static void SetField(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

    /// A joystick map asset: buttons (axis, raw button) and axes (axis, raw axis, multiplier).
    public static CJoystickMap Map(string name, (CJoystick.Axis axis, int button)[] buttons, (CJoystick.Axis axis, int index, float multiplier)[] axes)
    {
        var map = ScriptableObject.CreateInstance<CJoystickMap>();
        map.mapName = name;
        map.buttonList = Array.ConvertAll(buttons, b => new CJoystickMap.AxisAssign { axis = b.axis, button = b.button });
        map.axisList = Array.ConvertAll(axes, a => new CJoystickMap.AxisAssign { axis = a.axis, button = a.index });
        map.axisMultiplierList = Array.ConvertAll(axes, a => new CJoystickMap.AxisMultiplier { axis = a.axis, multiplier = a.multiplier });
        map.namesList = Array.ConvertAll(buttons, b => new CJoystickMap.AxisName { axis = b.axis, name = name + " " + b.axis });
        map.spritesList = new CJoystickMap.AxisSprite[0];
        return map;
    }

    public static CJoystickMap Ps4Map() => Map("PS4",
        new[] { (CJoystick.Axis.BTN1, 1), (CJoystick.Axis.BTN2, 2), (CJoystick.Axis.START, 9) },
        new[] { (CJoystick.Axis.LH, 0, 1f), (CJoystick.Axis.LV, 1, -1f) });

    /// CInputManager as its inspector sets it: XInput on, a default and an XBox map, the PS4 map for
    /// "Wireless Controller", and "Xbox" names left to XInput.
    public static CInputManager InputManager()
    {
        var config = ScriptableObject.CreateInstance<CInputConfig>();
        config.defaultMap = Map("Default", new[] { (CJoystick.Axis.BTN1, 0) }, new[] { (CJoystick.Axis.LH, 0, 1f) });
        config.xboxMap = Map("XBox", new[] { (CJoystick.Axis.BTN1, 0) }, new[] { (CJoystick.Axis.LH, 0, 1f) });
        config.defaultAxisSprites = new CJoystickMap.AxisSprite[0];
        config.maps = new[] { new CInputConfig.JoystickMap { names = new[] { "Wireless Controller" }, map = Ps4Map() } };
        config.xboxNames = new[] { "Xbox" };
        CInputManager manager = null;
        Engine.BuildScene(() =>
        {
            manager = new GameObject("InputManager").AddComponent<CInputManager>();
            SetField(manager, "_inputConfig", config);
            manager.useXInput = true;
        });
        Engine.Step();
        return manager;
    }

    /// The player as its prefab holds it: the agent on a child of "Player", its animator with the named climb and
    /// jump behaviours on their states, its health FSM, the climb curves; a camera rig with the main camera.
    public static PlayerGlobalVariableAgent Player()
    {
        var controller = new AnimatorController();
        controller.AddLayer("Base Layer");
        var states = controller.layers[0].stateMachine;
        states.AddState("Idle");
        void Named<T>(string name) where T : NamedAnimatorSMB => SetField(states.AddState(name).AddStateMachineBehaviour<T>(), "smbName", name);
        Named<ClimbEdgeState>("ClimbEdgeState");
        Named<ClimbCliffState>("ClimbCliffState");
        Named<ClimbCirrusState>("ClimbCirrusState");
        Named<ClimbLadderState>("ClimbLadderState");
        Named<FastMatchingState.ClimbRattanState>("ClimbRattanState");
        Named<JumpState>("JumpState");
        PlayerGlobalVariableAgent agent = null;
        Engine.BuildScene(() =>
        {
            var camera = Child(new GameObject("CameraRig"), "Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var body = Child(new GameObject("Player"), "Body");
            agent = body.AddComponent<PlayerGlobalVariableAgent>();
            agent.PlayerAnimator = body.AddComponent<Animator>();
            agent.PlayerAnimator.runtimeAnimatorController = controller;
            agent.PlayerHealthFSM = body.AddComponent<PlayMakerFSM>();
            agent.PlayerHealthFSM.FsmVariables.AddVariable(new FsmFloat("BloodUpLimit") { Value = 100 });
            agent.PlayerHealthFSM.FsmVariables.AddVariable(new FsmFloat("curBlood"));
            agent.ClimbEdgeMoveHCurve = agent.ClimbCliffMoveHCurve = agent.ClimbCirrusMoveHCurve = agent.ClimbCirrusMoveVCurve = AnimationCurve.Linear(0, 0, 1, 1);
        });
        return agent;
    }

    /// Steps frames until one physics step (FixedUpdate) has run.
    public static void FixedStep()
    {
        float t = Time.fixedTime;
        while (Time.fixedTime == t) Engine.Step();
    }
}
