using System;
using System.Collections.Generic;
using System.Reflection;
using EIU;
using HutongGames.PlayMaker;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// The Director scene and the menu prefabs as the menu tests need them: the objects the menu code finds by name
/// or type, with the fields the inspector would have set.
static class MenuScene
{
    public const KeyCode SubmitKey = KeyCode.Return, CancelKey = KeyCode.Escape, StartKey = KeyCode.Escape;

    /// The game's singletons live in statics that outlast a test's objects; each test starts without them.
    public static void ResetStatics()
    {
        MenuManager.instance = null;
        MenuManager.canMoveUp = MenuManager.canMoveDown = MenuManager.canMoveLeft = MenuManager.canMoveRight = false;
        MenuManager.canCancel = MenuManager.canSubmit = false;
        MenuManager.currentButton = null; MenuManager.currentSlider = null;
        UIAkEventsController.instance = null; EasyInputUtility.instance = null; EasyAudioUtility.instance = null;
        EIU_ControlsMenu.instance = null; PlatformSettings.instance = null;
        Data.instance = null; HandleData.instance = null; CollectionData.instance = null; ConfigData.instance = null;
        LocalConfigData.instance = null; SaveEasyInputUtility.instance = null;
        Const.director = null; Const.playerGlobalVariableAgent = null; PlayerConst.rDisableInput = false;
        ChangeLanguage_02.currentLanguageImageBg = null; BuildSettingsLoader.LoadedSettings = null;
        GuideBoardActions.activeRegisters.Clear();
        SetStatic(typeof(GameUI), "_instance", null);
        SetStatic(typeof(HardInputManager), "mInstance", null);
        SetStatic(typeof(LanguageManager), "_inst", null);
        ((System.Collections.IList)typeof(I18NUI).GetField("activeInstances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    static void SetStatic(Type t, string field, object value) => t.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);

    public static GameObject UI(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    static GameObject Plain(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Asset<T>(Action<T> set = null) where T : ScriptableObject
    {
        var a = ScriptableObject.CreateInstance<T>();
        set?.Invoke(a);
        return a;
    }

    // ---------------------------------------------------------------- the Director scene

    public class Director
    {
        public BuildSettings settings;
        public GameUI gameUI;
        public GameObject pauseMenuHolder, fadeBoard;
        public TMP_SpriteAsset kbGlyphs, xboxGlyphs;
        public PlayMakerFSM playerHealth;
    }

    public static EIU_AxisBase Axis(string name, KeyCode positive, KeyCode negative = KeyCode.None, string pDesc = null, string nDesc = null)
        => new EIU_AxisBase { axisName = name, positiveKey = positive, negativeKey = negative, pKeyDescription = pDesc ?? name, nKeyDescription = nDesc };

    /// The root scene: build settings, input, audio, the click effect (Main Camera/Quad), the
    /// GameUI with its hint and subtitle areas and pause holders, the scene director, and the player's health FSM.
    public static Director LoadDirector(GameObject menuPrefab = null, bool newPauseMenu = true, Action<BuildSettings> settings = null)
    {
        ResetStatics();
        var d = new Director();
        d.settings = Asset<BuildSettings>(s =>
        {
            s.languagesDefinition = Asset<LanguagesDefinition>(l => l.languages = new LanguageInfosList
            {
                new LanguageInfos { displayName = "中文", value = SystemLanguage.Chinese },
                new LanguageInfos { displayName = "English", value = SystemLanguage.English },
            });
            s.chapterDefinition = Asset<ChapterGroupDefinition>(c => c.chapters = new ChapterDefList
            {
                new ChapterDef { sceneName = "Chapter1", displayName = "第一章" }, new ChapterDef { sceneName = "Chapter2", displayName = "第二章" },
            });
            settings?.Invoke(s);
        });
        Engine.RegisterResource("Fonts/FontDefinitions/Normal", Asset<FontDefinition>(f => f.fontForLanguageList = new FontForLanguageList
        {
            new FontForLanguage { language = SystemLanguage.Chinese, fontName = "Hei", scale = 1 },
            new FontForLanguage { language = SystemLanguage.English, fontName = "Latin", scale = 1.2f },
        }));
        Engine.RegisterResource("Fonts/Latin", new Font("Latin"));
        using (Engine.BuildingAssets()) Engine.RegisterResource("Timer", new GameObject("Timer", typeof(Timer)));
        d.kbGlyphs = Asset<TMP_SpriteAsset>(); d.xboxGlyphs = Asset<TMP_SpriteAsset>();

        Engine.RegisterScene("Director", () =>
        {
            var loader = Plain("BuildSettingsLoader").AddComponent<BuildSettingsLoader>();
            loader.buildSettings = d.settings;
            loader.versionAsset = new TextAsset("1.0");

            var eiu = Plain("EasyInputUtility").AddComponent<EasyInputUtility>();
            eiu.Axes = new List<EIU_AxisBase>
            {
                Axis("LeftStickXAxis", KeyCode.RightArrow, KeyCode.LeftArrow, "右", "左"), Axis("LeftStickYAxis", KeyCode.UpArrow, KeyCode.DownArrow, "上", "下"),
                Axis("LeftStickXAxis_Menu", KeyCode.RightArrow, KeyCode.LeftArrow), Axis("LeftStickYAxis_Menu", KeyCode.UpArrow, KeyCode.DownArrow),
                Axis("Submit", SubmitKey), Axis("Cancel", CancelKey), Axis("StartButton", StartKey), Axis("AButton", KeyCode.Space, pDesc: "跳跃"),
            };
            var audio = Plain("EasyAudioUtility").AddComponent<EasyAudioUtility>();
            audio.helper = new[] { new EasyAudioUtility_Helper { name = "Hover", volume = 1, pitch = 1 } };

            var ak = Plain("UIAkEvents").AddComponent<UIAkEventsController>();
            foreach (var n in new[] { "ConfirmDialog", "Hint", "OptionAccept", "OptionCancel", "OptionMove" })
                Plain(n, ak.transform).AddComponent<AkEvent>().eventName = n;

            var cam = Plain("Main Camera").AddComponent<Camera>();
            cam.tag = "MainCamera";
            Plain("Quad", cam.transform).SetActive(false);
            var es = Plain("EventSystemUI").AddComponent<EventSystem>();
            es.gameObject.AddComponent<StandaloneInputModule>();

            d.gameUI = BuildGameUI(d, menuPrefab, newPauseMenu);
            Plain("HardInputManager").AddComponent<HardInputManager>();

            Plain("Director").AddComponent<SceneDirector>();
            Plain("DirectorCamera").AddComponent<Camera>();
            var canvas = UI("DirectorCanvas", null, typeof(Canvas), typeof(CanvasScaler));
            UI("ProgressBar", canvas.transform, typeof(Slider));
            UI("Mask", canvas.transform, typeof(Image));

            var player = Plain("Player");
            player.SetActive(false);
            var agent = player.AddComponent<PlayerGlobalVariableAgent>();
            d.playerHealth = agent.PlayerHealthFSM = player.AddComponent<PlayMakerFSM>();
            d.playerHealth.FsmVariables.AddVariable(new FsmBool("IsDead"));
            Const.playerGlobalVariableAgent = agent;
        });
        Engine.LoadFirstScene("Director");
        Engine.Step();
        return d;
    }

    static GameObject SelectionFrame(Transform parent)
    {
        var frame = UI("SelectionFrame", parent);
        var both = UI("两个菱形", frame.transform);
        foreach (var side in new[] { "Left菱形", "Right菱形" })
        {
            var diamond = UI(side, both.transform, typeof(Image));
            UI("Image小菱形", diamond.transform, typeof(Image));
        }
        var boardText = UI("说明板", both.transform.Find("Right菱形"));
        UI("说明字", UI("子菜单说明：", boardText.transform).transform, typeof(Text), typeof(I18NUI));
        boardText.SetActive(false);
        frame.SetActive(false);
        return frame;
    }

    static GameUI BuildGameUI(Director d, GameObject menuPrefab, bool newPauseMenu)
    {
        var root = Plain("GameUI");
        Plain("UICamera", root.transform).AddComponent<Camera>();
        var canvas = UI("GameCanvas", root.transform, typeof(Canvas));
        var hints = UI("HintArea", canvas.transform);
        for (int i = 0; i < 3; i++) UI("Hint" + i, hints.transform, typeof(TextMeshProUGUI), typeof(I18NUI));
        UI("Text", UI("SubtitleArea", canvas.transform).transform, typeof(TextMeshProUGUI));
        UI("PauseMenu", canvas.transform);
        d.pauseMenuHolder = UI("Menu", canvas.transform);
        d.pauseMenuHolder.SetActive(false);
        var create = d.pauseMenuHolder.AddComponent<CreatePauseMenu>();
        create.menuPrefab = menuPrefab;
        create.gameOverUIPrefab = GameOverPrefab();
        d.fadeBoard = UI("FadeBoard", canvas.transform, typeof(Image));
        d.fadeBoard.SetActive(false);
        var fade = d.fadeBoard.AddComponent<ColorFade>();
        fade.color = Color.white;
        fade.time = 1;

        var ui = root.AddComponent<GameUI>();
        ui.useNewPauseMenu = newPauseMenu;
        ui.menuObj = d.pauseMenuHolder;
        ui.firstFloor = UI("FirstFloor", canvas.transform);
        ui.pickUpDialog = UI("PickUpDialog", canvas.transform);
        ui.pickUpDialog.SetActive(false);
        ui.gameOverUI = UI("GameOverUI", canvas.transform);
        ui.gameOverUI.SetActive(false);
        ui.fadeBoard = d.fadeBoard;
        ui.inputAssets = Asset<InputAssetDefinition>(a => a.inputAssets = new List<InputAsset>
        {
            new InputAsset { inputDeviceName = "KBMouse", spriteAsset = d.kbGlyphs },
            new InputAsset { inputDeviceName = "XBox", spriteAsset = d.xboxGlyphs },
        });
        return ui;
    }

    static GameObject GameOverPrefab()
    {
        using (Engine.BuildingAssets()) return UI("GameOver", null);
    }

    // ---------------------------------------------------------------- menu prefabs (assets)

    /// A generated button as the menus' prefabs hold it: the game's button class on a Button with an EventTrigger,
    /// and the children the menu code finds by name.
    public static GameObject ButtonPrefab(string name, Type buttonClass)
    {
        using (Engine.BuildingAssets())
        {
            var go = UI(name, null, typeof(Button), typeof(EventTrigger), buttonClass);
            UI("ButtonBg", go.transform, typeof(Image));
            UI("ButtonName", go.transform, typeof(Text), typeof(I18NUI)).GetComponent<Text>().color = Color.black;
            UI("DescriptiveText", go.transform, typeof(Text));
            return go;
        }
    }

    /// A slider row: the game's slider class (e.g. MasterVolumeSlider) with the Slider on a child.
    public static GameObject SliderPrefab(string name, Type sliderClass)
    {
        using (Engine.BuildingAssets())
        {
            var go = UI(name, null, typeof(EventTrigger), sliderClass);
            UI("ButtonBg", go.transform, typeof(Image));
            UI("ButtonName", go.transform, typeof(Text), typeof(I18NUI)).GetComponent<Text>().color = Color.black;
            UI("DescriptiveText", go.transform, typeof(Text));
            UI("Slider", go.transform, typeof(Slider)).GetComponent<Slider>().maxValue = 10;
            return go;
        }
    }

    /// A graphics row: the game's row class with the "valueText" label its code looks up.
    public static GameObject GraphicsRowPrefab(string name, Type rowClass)
    {
        var go = ButtonPrefab(name, rowClass);
        using (Engine.BuildingAssets()) UI("valueText", go.transform, typeof(Text), typeof(I18NUI));
        return go;
    }

    /// A sub-interface prefab: inactive until OpenInterface has handed its CreateButtons the definition. Its
    /// "CanNotPause" object keeps the pause key from closing the whole pause menu while it is open.
    public static GameObject InterfacePrefab(string name, bool withHintText = false)
    {
        using (Engine.BuildingAssets())
        {
            var root = UI(name, null);
            root.SetActive(false);
            UI("CanNotPause", root.transform);
            if (withHintText) UI("HintText", root.transform, typeof(Text), typeof(I18NUI));
            UI("Buttons", root.transform, typeof(CreateButtons), typeof(VerticalLayoutGroup)).GetComponent<RectTransform>().sizeDelta = new Vector2(300, 200);
            return root;
        }
    }

    public static ButtonsDefinition.ButtonInfo Info(string name, GameObject prefab, GameObject opens = null, ButtonsDefinition defOfOpened = null, string description = "", string hint = null)
        => new ButtonsDefinition.ButtonInfo { buttonName = name, buttonPrefab = prefab, newInterfacePrefab = opens, buttonsDefinition = defOfOpened, descriptiveText = description, hintText = hint };

    public static ButtonsDefinition Definition(params ButtonsDefinition.ButtonInfo[] buttons)
        => Asset<ButtonsDefinition>(b => { b.buttons = new ButtonsDefinition.ButtonInfoList(); foreach (var i in buttons) b.buttons.Add(i); });

    /// The confirm dialog: its text, a confirm button (onClick ← MenuManager.action) and a return button.
    public static GameObject HintInterface(out ButtonsDefinition definition)
    {
        definition = Definition(Info("是", ButtonPrefab("HintInterfaceconfirmButton", typeof(ButtonsParentClass))),
                                Info("否", ButtonPrefab("ReturnButton", typeof(ReturnInterface))));
        return InterfacePrefab("HintInterface", withHintText: true);
    }

    /// The menu canvas prefab the pause holder instantiates: MenuManager and the option controllers on the root,
    /// the shared background, the ClickBoard with the selection frame, and the first page built from firstPage.
    public static GameObject MenuCanvasPrefab(ButtonsDefinition firstPage)
    {
        using (Engine.BuildingAssets())
        {
            var root = UI("MenuCanvas", null, typeof(MenuManager), typeof(VolumeAndSensitivitySetting), typeof(OptionsController_Graphics), typeof(EIU_ControlsMenu));
            root.SetActive(false);
            var bg = UI("Bg", root.transform);
            foreach (var n in new[] { "BgImage_up", "BgImage_down", "Line_left", "Line_right" }) UI(n, bg.transform, typeof(Image));
            var page = UI("首页", root.transform, typeof(CreateButtons), typeof(VerticalLayoutGroup));
            page.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 400);
            page.GetComponent<CreateButtons>().buttonsDefinition = firstPage;
            var board = UI("ClickBoard", root.transform, typeof(SetCurrentButtonSelect)).GetComponent<SetCurrentButtonSelect>();
            board.selectionFrame = SelectionFrame(board.transform);
            var team = UI("ProductionTeam", root.transform);
            team.SetActive(false);
            var manager = root.GetComponent<MenuManager>();
            manager.createButtons = page.GetComponent<CreateButtons>();
            manager.productionTeamUI = team;

            var gfx = root.GetComponent<OptionsController_Graphics>();
            gfx.Arrow = UI("Arrow", root.transform);
            gfx.Arrow.SetActive(false);
            gfx.leftButton = UI("Left", root.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
            gfx.rightButton = UI("Right", root.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
            gfx.leftImage = gfx.leftButton.GetComponent<Image>();
            gfx.rightImage = gfx.rightButton.GetComponent<Image>();
            gfx.qualityLevel = new[] { 1, 3, 5 };
            return root;
        }
    }

    // ---------------------------------------------------------------- input

    /// Presses a key for one frame (down in that frame, released after).
    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
        Engine.Step();
    }

    public static Transform Find(string path) => GameObject.Find(path)?.transform;
}
