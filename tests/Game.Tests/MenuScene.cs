/*
 * Builds the Director scene and the menu prefabs for the menu tests. LoadDirector clears the
 * game's static singletons, makes the asset objects (build settings, fonts, glyph sprite assets),
 * then registers a "Director" builder. That builder creates input, audio, sound events, cameras,
 * the GameUI through BuildGameUI, and an inactive player with a health FSM. LoadDirector then
 * loads the scene, runs one frame, and returns a Director holding the references the tests check.
 * The prefab helpers add their objects inside Engine.BuildingAssets, and Press drives a key
 * through the input for one frame down and one frame up.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using EIU;
using HutongGames.PlayMaker;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static MenuAssets;

/// The Director scene and the menu prefabs as the menu tests need them: the objects the menu code finds by name
/// or type, with the fields the inspector would have set.
static class MenuScene
{
    /// <summary>
    /// StartKey and CancelKey are both Escape, so a single press of Escape drives the Cancel and
    /// StartButton axes together.
    /// </summary>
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
        // Private static backing fields are cleared through reflection. If a field name doesn't
        // exist, GetField returns null and the call throws. I18NUI's private activeInstances list
        // is emptied in place through IList rather than replaced.
        SetStatic(typeof(GameUI), "_instance", null);
        SetStatic(typeof(HardInputManager), "mInstance", null);
        SetStatic(typeof(LanguageManager), "_inst", null);
        ((System.Collections.IList)typeof(I18NUI).GetField("activeInstances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
    }

    static void SetStatic(Type t, string field, object value) => t.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);

    /// <summary>
    /// No RectTransform is added, so the object keeps a plain Transform. worldPositionStays false
    /// keeps its local values under a parent.
    /// </summary>
    static GameObject Plain(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // ---------------------------------------------------------------- the Director scene

    public class Director
    {
        public BuildSettings settings;
        public GameUI gameUI;
        /// <summary>
        /// pauseMenuHolder is the inactive "Menu" object carrying CreatePauseMenu, and fadeBoard is
        /// the inactive "FadeBoard" with a ColorFade. GameUI is given these same two objects.
        /// </summary>
        public GameObject pauseMenuHolder, fadeBoard;
        /// <summary>
        /// These are the sprite assets that GameUI.inputAssets maps to the KBMouse and XBox
        /// devices, kept so a test can compare against them.
        /// </summary>
        public TMP_SpriteAsset kbGlyphs, xboxGlyphs;
        /// <summary>
        /// The PlayMakerFSM on the inactive Player, holding a bool variable IsDead.
        /// </summary>
        public PlayMakerFSM playerHealth;
    }

    /// <summary>
    /// pDesc falls back to the axis name, and nDesc stays null unless given. Axis("Submit",
    /// SubmitKey), for example, has only a positive key, described as "Submit".
    /// </summary>
    public static EIU_AxisBase Axis(string name, KeyCode positive, KeyCode negative = KeyCode.None, string pDesc = null, string nDesc = null)
        => new EIU_AxisBase { axisName = name, positiveKey = positive, negativeKey = negative, pKeyDescription = pDesc ?? name, nKeyDescription = nDesc };

    /// The root scene: build settings, input, audio, the click effect (Main Camera/Quad), the
    /// GameUI with its hint and subtitle areas and pause holders, the scene director, and the player's health FSM.
    public static Director LoadDirector(GameObject menuPrefab = null, bool newPauseMenu = true, Action<BuildSettings> settings = null)
    {
        // Clearing the statics first means none of an earlier test's instances remain when the
        // scene loads.
        ResetStatics();
        var d = new Director();
        // The languages and two chapters are set first and the caller's callback runs last, so a
        // test can change or replace either before the scene uses them.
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
        // Chinese maps to "Hei" at scale 1 and English to "Latin" at scale 1.2. Only the Latin
        // font is registered as a Font resource.
        Engine.RegisterResource("Fonts/FontDefinitions/Normal", Asset<FontDefinition>(f => f.fontForLanguageList = new FontForLanguageList
        {
            new FontForLanguage { language = SystemLanguage.Chinese, fontName = "Hei", scale = 1 },
            new FontForLanguage { language = SystemLanguage.English, fontName = "Latin", scale = 1.2f },
        }));
        Engine.RegisterResource("Fonts/Latin", new Font("Latin"));
        // The Timer object is registered inside BuildingAssets, so it is made as an asset rather
        // than a scene object.
        using (Engine.BuildingAssets()) Engine.RegisterResource("Timer", new GameObject("Timer", typeof(Timer)));
        d.kbGlyphs = Asset<TMP_SpriteAsset>(); d.xboxGlyphs = Asset<TMP_SpriteAsset>();

        Engine.RegisterScene("Director", () =>
        {
            var loader = Plain("BuildSettingsLoader").AddComponent<BuildSettingsLoader>();
            loader.buildSettings = d.settings;
            loader.versionAsset = new TextAsset("1.0");

            var eiu = Plain("EasyInputUtility").AddComponent<EasyInputUtility>();
            // The arrow keys drive both the gameplay stick axes and their _Menu copies, with Right
            // and Up positive. Only the gameplay axes and AButton carry description strings.
            eiu.Axes = new List<EIU_AxisBase>
            {
                Axis("LeftStickXAxis", KeyCode.RightArrow, KeyCode.LeftArrow, "右", "左"), Axis("LeftStickYAxis", KeyCode.UpArrow, KeyCode.DownArrow, "上", "下"),
                Axis("LeftStickXAxis_Menu", KeyCode.RightArrow, KeyCode.LeftArrow), Axis("LeftStickYAxis_Menu", KeyCode.UpArrow, KeyCode.DownArrow),
                Axis("Submit", SubmitKey), Axis("Cancel", CancelKey), Axis("StartButton", StartKey), Axis("AButton", KeyCode.Space, pDesc: "跳跃"),
            };
            var audio = Plain("EasyAudioUtility").AddComponent<EasyAudioUtility>();
            audio.helper = new[] { new EasyAudioUtility_Helper { name = "Hover", volume = 1, pitch = 1 } };

            var ak = Plain("UIAkEvents").AddComponent<UIAkEventsController>();
            // These five events are MenuControllerScene.UISounds minus PickUpDialog. Only "Hover"
            // exists as an audio helper here.
            foreach (var n in new[] { "ConfirmDialog", "Hint", "OptionAccept", "OptionCancel", "OptionMove" })
                Plain(n, ak.transform).AddComponent<AkEvent>().eventName = n;

            var cam = Plain("Main Camera").AddComponent<Camera>();
            // The MainCamera tag lets Camera.main find this camera. Its child Quad starts
            // inactive.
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
            // Player is inactive, so its components don't update. agent.PlayerHealthFSM and the
            // returned playerHealth are the same FSM, and Const.playerGlobalVariableAgent is
            // pointed at that agent directly.
            player.SetActive(false);
            var agent = player.AddComponent<PlayerGlobalVariableAgent>();
            d.playerHealth = agent.PlayerHealthFSM = player.AddComponent<PlayMakerFSM>();
            d.playerHealth.FsmVariables.AddVariable(new FsmBool("IsDead"));
            Const.playerGlobalVariableAgent = agent;
        });
        Engine.LoadFirstScene("Director");
        // One frame runs after the load, so the scene is in place when the Director is returned.
        Engine.Step();
        return d;
    }

    static GameUI BuildGameUI(Director d, GameObject menuPrefab, bool newPauseMenu)
    {
        var root = Plain("GameUI");
        Plain("UICamera", root.transform).AddComponent<Camera>();
        var canvas = UI("GameCanvas", root.transform, typeof(Canvas));
        var hints = UI("HintArea", canvas.transform);
        // There are three hint slots, Hint0 to Hint2, each carrying a TextMeshProUGUI and an
        // I18NUI on the slot object itself.
        for (int i = 0; i < 3; i++) UI("Hint" + i, hints.transform, typeof(TextMeshProUGUI), typeof(I18NUI));
        UI("Text", UI("SubtitleArea", canvas.transform).transform, typeof(TextMeshProUGUI));
        UI("PauseMenu", canvas.transform);
        // The Menu holder starts inactive and carries CreatePauseMenu. Its menuPrefab is whatever
        // LoadDirector received, which is null when it was called without one.
        d.pauseMenuHolder = UI("Menu", canvas.transform);
        d.pauseMenuHolder.SetActive(false);
        var create = d.pauseMenuHolder.AddComponent<CreatePauseMenu>();
        create.menuPrefab = menuPrefab;
        create.gameOverUIPrefab = GameOverPrefab();
        // The fade board starts inactive, with a ColorFade set to white and a time of 1.
        d.fadeBoard = UI("FadeBoard", canvas.transform, typeof(Image));
        d.fadeBoard.SetActive(false);
        var fade = d.fadeBoard.AddComponent<ColorFade>();
        fade.color = Color.white;
        fade.time = 1;

        // GameUI is added only after the objects it references exist, and its fields are set right
        // after AddComponent.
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

    // ---------------------------------------------------------------- menu prefabs (assets)

    /// A graphics row: the game's row class with the "valueText" label its code looks up.
    public static GameObject GraphicsRowPrefab(string name, Type rowClass)
    {
        var go = ButtonPrefab(name, rowClass);
        // The "valueText" child with Text and I18NUI is added inside BuildingAssets, so it is part
        // of the prefab asset.
        using (Engine.BuildingAssets()) UI("valueText", go.transform, typeof(Text), typeof(I18NUI));
        return go;
    }

    /// The menu canvas prefab the pause holder instantiates (the host's layout, MenuAssets), with the graphics and
    /// keyboard option controllers on its root.
    public static GameObject MenuCanvasPrefab(ButtonsDefinition firstPage)
    {
        // Left and Right each hold an Image and a Button on one object, so leftImage and
        // rightImage are the buttons' own Images. The Arrow starts inactive, and qualityLevel has
        // three entries.
        var root = MenuAssets.MenuCanvasPrefab(firstPage, typeof(OptionsController_Graphics), typeof(EIU_ControlsMenu));
        using (Engine.BuildingAssets())
        {
            var gfx = root.GetComponent<OptionsController_Graphics>();
            gfx.Arrow = UI("Arrow", root.transform);
            gfx.Arrow.SetActive(false);
            gfx.leftButton = UI("Left", root.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
            gfx.rightButton = UI("Right", root.transform, typeof(Image), typeof(Button)).GetComponent<Button>();
            gfx.leftImage = gfx.leftButton.GetComponent<Image>();
            gfx.rightImage = gfx.rightButton.GetComponent<Image>();
            gfx.qualityLevel = new[] { 1, 3, 5 };
            // Returning inside the using still disposes BuildingAssets before the caller gets the
            // root.
            return root;
        }
    }

    // ---------------------------------------------------------------- input

    /// Presses a key for one frame (down in that frame, released after).
    public static void Press(KeyCode key)
    {
        // Press takes two frames: the key is held during the first Step and released during the
        // second. After Press the key is up, and one frame has seen the release.
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
        Engine.Step();
    }

    /// <summary>
    /// GameObject.Find finds only active objects, so a missing or inactive path gives null rather
    /// than an exception.
    /// </summary>
    public static Transform Find(string path) => GameObject.Find(path)?.transform;
}
