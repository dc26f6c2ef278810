// The Unity player's part: the settings and prefabs the game's start asks for, the root scene "Director" with
// the objects its start code looks up, a blank placeholder for every other scene (one SceneOrganizer, which the
// director's loading protocol needs), and the game's [RuntimeInitializeOnLoadMethod] calls around the first load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class UnityPlayer
{
    public const string FirstScene = "Director";
    static readonly string settingsDir = Path.Combine(AppContext.BaseDirectory, "Settings");

    /// Boots as the player does: BeforeSceneLoad methods, the first scene, then the AfterSceneLoad ones.
    public static void Boot()
    {
        var game = typeof(Const).Assembly;
        RegisterPrefabs();
        Engine.RegisterScene(FirstScene, BuildDirector);
        Engine.DefaultScene = BuildPlaceholder;
        RunInitializers(game, RuntimeInitializeLoadType.BeforeSceneLoad);
        Engine.LoadFirstScene(FirstScene);
        RunInitializers(game, RuntimeInitializeLoadType.AfterSceneLoad);
    }

    /// A line typed into the dev console: it runs only when the game has created its console.
    public static void Type(string line)
    {
        if (UnityEngine.Object.FindObjectOfType<DevConsole.Console>() != null) DevConsole.Console.Run(line);
    }

    static void RunInitializers(Assembly game, RuntimeInitializeLoadType when)
    {
        var methods = game.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == when);
        foreach (var m in methods) m.Invoke(null, null);
    }

    static T Load<T>(string file) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(settingsDir, file)), asset);
        return asset;
    }

    static BuildSettings LoadBuildSettings()
    {
        var settings = Load<BuildSettings>("BuildSettings.json");
        settings.chapterDefinition = Load<ChapterGroupDefinition>("ChapterGroupDefinition.json");
        settings.splashScreenDefinition = Load<SplashScreenDefinition>("SplashScreenDefinition.json");
        settings.languagesDefinition = Load<LanguagesDefinition>("LanguagesDefinition.json");
        // Missing art is a blank placeholder.
        foreach (var logo in settings.splashScreenDefinition.logos) logo.logo = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        return settings;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// The files under Resources/ that ship with the game's code (checkpoints), as TextAssets under their path.
    public static void RegisterResourceFiles()
    {
        var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
        if (!Directory.Exists(dir)) return;
        foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            Engine.RegisterResource(Path.ChangeExtension(Path.GetRelativePath(dir, file), null).Replace('\\', '/'), new TextAsset(File.ReadAllBytes(file)));
    }

    static void RegisterPrefabs()
    {
        RegisterResourceFiles();
        using (Engine.BuildingAssets())
        {
            Engine.RegisterResource("DevConsole", new GameObject("DevConsole", typeof(DevConsole.Console)));
            Engine.RegisterResource("RecordingHelper", new GameObject("RecordingHelper"));
            Engine.RegisterResource("InteractiveMusic", new GameObject("InteractiveMusic", typeof(InteractiveMusic)));
            Engine.RegisterResource("Timer", new GameObject("Timer", typeof(Timer)));
            // On layer 31, which GetAndSaveDataStores.trigger_DataStoreLayer names as this prefab's; its kinematic body
            // raises the trigger messages and keeps it where DataStore puts it.
            var trigger = new GameObject("Trigger_DataStore", typeof(BoxCollider), typeof(Rigidbody), typeof(DataStoreSaveToTrigger)) { layer = 31 };
            trigger.GetComponent<BoxCollider>().isTrigger = true;
            trigger.GetComponent<Rigidbody>().isKinematic = true;
            Engine.RegisterResource("Prefabs/Trigger_DataStore", trigger);
            var fonts = ScriptableObject.CreateInstance<FontDefinition>();
            fonts.fontForLanguageList = new FontForLanguageList();
            Engine.RegisterResource("Fonts/FontDefinitions/Normal", fonts);
            var splash = new GameObject("Splash", typeof(RectTransform));
            Child(splash, "Logo", typeof(RectTransform), typeof(Image));
            Engine.RegisterResource("Splash", splash);
        }
    }

    /// The root scene: the objects that the start code (BuildSettingsLoader, SceneDirector, GameUI,
    /// HardInputManager) looks up by name or type.
    static void BuildDirector()
    {
        var loader = new GameObject("BuildSettingsLoader").AddComponent<BuildSettingsLoader>();
        loader.buildSettings = LoadBuildSettings();
        loader.versionAsset = new TextAsset(File.ReadAllText(Path.Combine(settingsDir, "Version.txt")).Trim());
        // Steam's stats and achievements: the callbacks once the loader's SteamManager is up, then polled every frame.
        new GameObject("SteamStats", typeof(DataInteractionAndCreateCallbackImplement));

        new GameObject("SceneDirector", typeof(SceneDirector));
        new GameObject("DirectorCamera", typeof(Camera));
        var canvas = new GameObject("DirectorCanvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
        Child(canvas, "ProgressBar", typeof(RectTransform), typeof(Slider));
        Child(canvas, "Mask", typeof(RectTransform), typeof(Image)).GetComponent<Image>().color = new Color(1, 1, 1, 0);

        var gameUI = new GameObject("GameUI");
        Child(gameUI, "UICamera", typeof(Camera));
        var gameCanvas = Child(gameUI, "GameCanvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        var hints = Child(gameCanvas, "HintArea", typeof(RectTransform));
        for (int i = 0; i < 3; i++)
        {
            var line = Child(hints, "Hint" + i, typeof(RectTransform));
            Child(line, "Text", typeof(RectTransform), typeof(TextMeshProUGUI), typeof(I18NUI));
        }
        var subtitles = Child(gameCanvas, "SubtitleArea", typeof(RectTransform));
        Child(subtitles, "Text", typeof(RectTransform), typeof(TextMeshProUGUI));
        var pauseMenu = Child(gameCanvas, "PauseMenu", typeof(RectTransform));
        pauseMenu.SetActive(false);
        // The generated pause menu (CreatePauseMenu on "Menu"), the fade board that GameOver shows, the dialogs that
        // block pausing while shown (off), and a blank glyph set for each input device that the hints read.
        var ui = gameUI.AddComponent<GameUI>();
        ui.useNewPauseMenu = true;
        ui.menuObj = Child(gameCanvas, "Menu", typeof(RectTransform));
        ui.menuObj.SetActive(false);
        var pause = ui.menuObj.AddComponent<CreatePauseMenu>();
        pause.menuPrefab = MenuAssets.PauseMenuPrefab();
        pause.gameOverUIPrefab = MenuAssets.GameOverPrefab();
        ui.pickUpDialog = Child(gameCanvas, "PickUpDialog", typeof(RectTransform));
        ui.pickUpDialog.SetActive(false);
        ui.gameOverUI = Child(gameCanvas, "GameOverUI", typeof(RectTransform));
        ui.gameOverUI.SetActive(false);
        ui.fadeBoard = Child(gameCanvas, "FadeBoard", typeof(RectTransform), typeof(Image));
        ui.fadeBoard.SetActive(false);
        ui.fadeBoard.AddComponent<ColorFade>().color = Color.black;
        ui.firstFloor = Child(ui.menuObj, "FirstFloor", typeof(RectTransform));
        ui.inputAssets = ScriptableObject.CreateInstance<InputAssetDefinition>();
        ui.inputAssets.inputAssets = Enum.GetNames(typeof(HardInputManager.InputDevice))
            .Select(device => new InputAsset { inputDeviceName = device, spriteAsset = ScriptableObject.CreateInstance<TMP_SpriteAsset>() }).ToList();

        // What the menus look up: the UI's event system, the menu sounds (Wwise events by name, clips by name), the
        // button that takes the selection first, and the collections' definitions.
        new GameObject("EventSystemUI", typeof(UnityEngine.EventSystems.EventSystem), typeof(UnityEngine.EventSystems.StandaloneInputModule));
        var ak = new GameObject("UIAkEventsController").AddComponent<UIAkEventsController>();
        foreach (var sound in new[] { ak.ConfirmDialogStr, ak.HintStr, ak.OptionAcceptStr, ak.OptionCancelStr, ak.OptionMoveStr, ak.PickUpDialogStr,
                                      ak.OptionVolumeMasterStr, ak.OptionVolumeMusicStr, ak.OptionVolumeSFXStr })
            Child(ak.gameObject, sound).AddComponent<AkEvent>().eventName = sound;
        new GameObject("EasyAudioUtility").AddComponent<EasyAudioUtility>().helper = new[]
            { new EasyAudioUtility_Helper { name = "Hover", volume = 1, pitch = 1 }, new EasyAudioUtility_Helper { name = "Click", volume = 1, pitch = 1 } };
        Child(canvas, "HiddenSelectionButton", typeof(RectTransform), typeof(Image), typeof(Button));
        var collections = new GameObject("Collections").AddComponent<Collections>();
        collections.treasureBoxDefinition = ScriptableObject.CreateInstance<TreasureBoxDefinition>();
        collections.treasureBoxDefinition.cartoons = new List<CartoonInfos>();
        collections.treasureBoxDefinition.BloodCells = new List<BloodCellInfos>();
        collections.animationDefinition = ScriptableObject.CreateInstance<AnimationsDefinition>();
        collections.animationDefinition.animations = new List<AnimationsInfos>();
        collections.cardsDefinition = ScriptableObject.CreateInstance<CardsDefinition>();
        collections.cardsDefinition.cards = new CardInfosList();
        collections.fileButtonBgsDefinition = ScriptableObject.CreateInstance<FileButtonBgsDefinition>();
        collections.fileButtonBgsDefinition.bgs = new List<FileButtonBgInfos>();
        collections.monsterScenes = new string[0];

        // Its cursor textures, shown and hidden, are blank placeholders.
        var input = new GameObject("HardInputManager").AddComponent<HardInputManager>();
        (input.cursorTexture, input.cursorTextureHidden) = (new Texture2D(1, 1), new Texture2D(1, 1));

        // The keyboard bindings, and the copy of them that Restore puts back.
        var bindings = File.ReadAllText(Path.Combine(settingsDir, "InputAxes.json"));
        var eiu = new GameObject("EasyInputUtility").AddComponent<EIU.EasyInputUtility>();
        JsonUtility.FromJsonOverwrite(bindings, eiu);
        eiu.AxesCopy = eiu.Axes.Select(a => JsonUtility.FromJson<EIU.EIU_AxisBase>(JsonUtility.ToJson(a))).ToList();

        // The settings reader: it reads the save files into the game's data, then sets the options and the
        // pause menu's languages from them.
        var reader = new GameObject("ReadFileToDataOnDirector").AddComponent<ReadFileToDataOnDirector>();
        reader.optionsController_Game = Child(pauseMenu, "Options").AddComponent<OptionsController_Game>();
        var options = reader.optionsController_Game;
        Slider Volume(string name) { var s = Child(options.gameObject, name, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>(); s.maxValue = 10; return s; }
        options.music_slider = Volume("Music"); options.sound_slider = Volume("Sound"); options.master_slider = Volume("Master");
        options.mouse_slider = Volume("Mouse"); options.rightStick_slider = Volume("RightStick");
        var menu = reader.pauseMenuController = pauseMenu.AddComponent<PauseMenuController>();
        menu.languageButtonsParent = Child(pauseMenu, "Languages", typeof(RectTransform)).transform;
        using (Engine.BuildingAssets())
        {
            var button = new GameObject("LanguageButton", typeof(RectTransform), typeof(LanguageButtonInfo));
            Child(button, "displayName", typeof(RectTransform), typeof(Text));
            Child(button, "languaButtonBg", typeof(RectTransform), typeof(Image));
            menu.languageButtonPrefab = button;
        }
    }

    /// Every scene the director loads: a blank placeholder holding a SceneOrganizer.
    static void BuildPlaceholder(string sceneName)
    {
        new GameObject("SceneOrganizer", typeof(SceneOrganizer));
    }
}
