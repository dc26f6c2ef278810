/*
 * Each test builds a menu inside a scene that `StartDirector` starts from build settings listing
 * the chapters. The builder fills the controller's fields from generated child objects. The test
 * then drives the menu by calling its public handlers, pressing keys and stepping the engine.
 * Assertions read panel active flags, the `ConfigData`, `Data` and `CollectionData` singletons,
 * save and config files under the persistent data path, and which scenes end up loaded. The
 * builders hand their objects out through locals captured by the scene callback, so they rely on
 * that callback having run by the time `StartDirector` returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuControllerScene;

/// The old main and pause menu controllers, chapters, save slots, gallery, pick-ups, credits and cutscenes,
/// each run through the game's own classes in a scene built as the menus hold them.
public class MenuControllerTests : FrameTest
{
    /// <summary>
    /// Key down for one frame, then up for one frame. Unlike the mechanism tests' press, this steps
    /// after the release, so the key-up is handled before the caller asserts.
    /// </summary>
    static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
        Engine.Step();
    }

    static MenuButton Button(string name, Transform parent) => Add<MenuButton>(name, parent);

    // ---------- pause menu ----------

    static PauseMenuController PauseMenu(out PlayMakerFSM playerFsm)
    {
        // Captured by the scene callback and read once `StartDirector` returns.
        PauseMenuController pause = null;
        PlayMakerFSM fsm = null;
        StartDirector(Settings("Chapter1", "Chapter2"), () =>
        {
            var player = Go("Player");
            fsm = player.AddComponent<PlayMakerFSM>();
            // The player carries a message FSM with this name and a ModeChange transition, so a
            // test can see whether a mode-change event reached it.
            fsm.FsmName = "消息转发";
            fsm.Fsm.AddState("Idle").AddTransition("ModeChange", "ModeChanged");
            fsm.Fsm.AddState("ModeChanged");
            Const.player = player;

            var root = Go("PauseMenuCanvas");
            // The canvas starts inactive, so the controller's enable logic runs only when a test
            // turns it on.
            root.SetActive(false);
            pause = root.AddComponent<PauseMenuController>();
            pause.orderList = new List<GameObject>();
            pause.switchSituation = root.AddComponent<SwitchSituation>().Fill(Go("Situation", root.transform).transform);
            pause.pauseMenuUIAnimation = root.AddComponent<PauseMenuUIAnimation>().Fill(Go("Animation", root.transform).transform);
            pause.optionsController_Graphics = Add<OptionsController_Graphics>("Graphics", root.transform).Fill();
            pause.Fill(root.transform, "chapters", "eIU_ControlsMenu");
            pause.RebindDialog.SetActive(false);
            pause.CoverageReminding.SetActive(false);
            foreach (var name in new[] { "Continue", "Options" }) Button(name, pause.container.transform);
            var options = pause.options.transform;
            // Panels are placed under the second and third floors, so going back one layer hides
            // exactly the panels of the floor being left.
            pause.secondFloor.transform.SetParent(root.transform);
            foreach (var panel in new[] { pause.options, pause.chaptersUI, pause.archivesUI }) panel.transform.SetParent(pause.secondFloor.transform);
            foreach (var panel in new[] { pause.difficultyUI, pause.soundsUI, pause.controlUI, pause.languageSelect }) panel.transform.SetParent(pause.thirdFloor.transform);
            Button("Difficulty", options);
            Button("Easy", pause.difficultyUI.transform);
            Button("Normal", pause.difficultyUI.transform);
            pause.languageTexts = new[] { Label("中文", pause.languageSelect.transform, "中文"), Label("English", pause.languageSelect.transform, "English") };
            // Three save slots give the archive list something to fill.
            for (int i = 0; i < 3; i++) SaveSlot(pause.archivesVertical.transform, "Slot" + i);
        });
        playerFsm = fsm;
        return pause;
    }

    [Fact]
    public void PauseMenuSetsTheDifficultyAndTellsThePlayersFsm()
    {
        var pause = PauseMenu(out var fsm);
        pause.gameObject.SetActive(true);
        // A paused game has `timeScale` 0; `ContinuePressed` must set it back to 1.
        Time.timeScale = 0;
        Engine.Step(2);

        pause.Open_Options(null);
        pause.Open_Difficulty(null);
        Assert.True(pause.difficultyUI.activeSelf);
        // Choosing Normal stores difficulty 1, updates the difficulty label, and sends the
        // player's FSM a mode-change event carrying int data 1, which moves it to ModeChanged.
        pause.SetDifficulty(pause.difficultyUI.transform.Find("Normal").GetComponent<MenuButton>());
        Engine.Step();

        Assert.Equal(1, ConfigData.instance.difficulty);
        Assert.Equal("正常", pause.currentDifficultyText.text);
        Assert.Equal(1, HutongGames.PlayMaker.Fsm.EventData.IntData);
        Assert.Equal("ModeChanged", fsm.ActiveStateName);

        // Cancel goes back one layer at a time, then Continue resumes the game.
        Press(KeyCode.Escape);
        Assert.True(pause.options.activeSelf);
        Assert.False(pause.difficultyUI.activeSelf);
        Press(KeyCode.Escape);
        Assert.True(pause.firstFloor.activeSelf);
        pause.ContinuePressed(null);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pause.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PauseMenuLanguageStoresTheSystemLanguage()
    {
        var pause = PauseMenu(out _);
        pause.gameObject.SetActive(true);
        Engine.Step(2);
        var english = Button("EnglishButton", pause.languageSelect.transform);
        Label("Label", english.transform, "English");

        // The pressed item is found by its "English" label; the menu stores the `SystemLanguage`
        // value as an int and switches the language manager.
        pause.LanguageItemPressed(english);

        Assert.Equal((int)SystemLanguage.English, ConfigData.instance.languageSerialNumber);
        Assert.Equal(SystemLanguage.English, LanguageManager.inst.currentLanguage);
    }

    // ---------- main menu ----------

    static readonly string[] MainPanels = { "MainOptionsPanel", "StartGameOptionsPanel", "ExtraContents", "ProductionTeamWindow", "Reconfig", "RebindDialog", "CoverageReminding", "_PromptWindow" };
    /// <summary>
    /// Both name lists must match public fields of `MainMenuController`, because `MainMenu` sets
    /// them by reflection. A renamed field makes `GetField` return null and the builder throw.
    /// </summary>
    static readonly string[] OptionPanels = { "soundOptions", "ControlsPanel", "GfxPanel", "_LanguageOptions", "_EasyOrHard", "ChaptersWindow", "ArchivesWindow", "_CartoonsWindow", "_CardsWindow", "_AnimationsWindow" };

    static MainMenuController MainMenu(BuildSettings settings, System.Action<MainMenuController> more = null)
    {
        MainMenuController menu = null;
        StartDirector(settings, () =>
        {
            var root = Go("MainMenuCanvas");
            root.AddComponent<Animator>();
            menu = root.AddComponent<MainMenuController>();
            menu.firstFloor_Buttons = Go("FirstFloor", root.transform);
            // Each first-floor button is set into its field by reflection; the quit button's
            // object is named "Quit".
            foreach (var name in new[] { "startButton", "settingButton", "extraButton", "quitButton" })
                typeof(MainMenuController).GetField(name).SetValue(menu, Button(name == "quitButton" ? "Quit" : name, menu.firstFloor_Buttons.transform).gameObject);
            menu.allOptionsPanel = Go("allOptionsPanel", root.transform);
            menu.allOptions = Go("allOptions", root.transform);
            foreach (var n in MainPanels) typeof(MainMenuController).GetField(n).SetValue(menu, Go(n, menu.allOptionsPanel.transform));
            foreach (var n in OptionPanels) typeof(MainMenuController).GetField(n).SetValue(menu, Go(n, menu.allOptions.transform));
            // Every panel starts inactive, so the tests see only what the controller itself opens.
            foreach (var n in MainPanels.Concat(OptionPanels)) ((GameObject)typeof(MainMenuController).GetField(n).GetValue(menu)).SetActive(false);
            Add<Slider>("Music", menu.soundOptions.transform);
            menu.storyModeButton = Button("StoryModeButton", menu._EasyOrHard.transform);
            menu.YesButton = Button("Yes", menu._PromptWindow.transform).gameObject;
            menu.NoButton = Button("No", menu._PromptWindow.transform).gameObject;
            Label("Text", menu.NoButton.transform).gameObject.AddComponent<I18NUI>();
            menu.Content_MoveChapterButton = Add<MoveChapterButton>("Content", menu.ChaptersWindow.transform);
            menu.uIAnimations = root.AddComponent<UIAnimations>().Fill(Go("UIAnimations", root.transform).transform);
            menu.animationUIVideoPlayer = root.AddComponent<AnimationUIVideoPlayer>();
            menu.optionsController_Graphics = Add<OptionsController_Graphics>("Graphics", root.transform).Fill();
            menu.Fill(root.transform, "eIU_ControlsMenu", "setImage", "moveScrollbar", "_ChaptersController");
            // The continue and archive buttons are moved under the start-game panel so they show
            // and hide with it.
            foreach (var b in new[] { menu.continueButton, menu.archiveButton }) b.transform.SetParent(menu.StartGameOptionsPanel.transform);
            Label("fileName", menu.continueButton.transform);
            for (int i = 0; i < 3; i++) SaveSlot(menu.archivesVertical.transform, "Slot" + i);
            // Lets a caller add extra objects before the scene starts; no test here passes one.
            more?.Invoke(menu);
        });
        return menu;
    }

    [Fact]
    public void MainMenuOpensPanelsGoesBackOnCancelAndQuitsOnYes()
    {
        var settings = Settings("Chapter1");
        // With the collection button switched off in the build settings, the controller hides
        // `extraButton`.
        settings.showCollectionButton = false;
        var menu = MainMenu(settings);
        RunFor(0.5f);
        Assert.False(menu.extraButton.activeSelf);
        Assert.True(menu.startButton.activeSelf);

        menu.openOptions();
        menu.open_SoundsOptions();
        Assert.True(menu.soundOptions.activeSelf);
        // Opening the sounds panel selects its first slider, Music.
        Assert.Equal("Music", menu.currentSlider.name);
        Press(KeyCode.Escape);
        Assert.False(menu.soundOptions.activeSelf);
        Assert.True(menu.MainOptionsPanel.activeSelf);
        // Backing out of the options writes config.sav.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "config.sav")));
        Press(KeyCode.Escape);
        Assert.True(menu.firstFloor_Buttons.activeSelf);
        // Back at the first floor, the panel order list holds just one entry.
        Assert.Single(menu.orderList);

        menu.Open_PromptWindow(menu.quitButton.GetComponent<Button>());
        Assert.True(menu._PromptWindow.activeSelf);
        Assert.Equal("是否退出游戏？", menu.prompt_Text.text);
        // The director kills the process on quit, so the test answers Unity's wantsToQuit with no.
        bool quitAsked = false;
        System.Func<bool> refuse = () => { quitAsked = true; return false; };
        Application.wantsToQuit += refuse;
        // The handler is removed in `finally`, so a throwing `YesExecute` cannot leave later tests
        // refusing to quit.
        try { menu.YesExecute(); } finally { Application.wantsToQuit -= refuse; }
        Assert.True(quitAsked);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MainMenuStoryModeAsksBeforeOverwritingASaveThenStartsTheFirstChapter()
    {
        var menu = MainMenu(Settings("Chapter1", "Chapter2"));
        RunFor(0.5f);
        // An empty slot's continue does nothing.
        menu.ContinueGame(Label("EmptySlot", menu.transform, "空"));
        Engine.Step();
        Assert.False(SceneManager.GetSceneByName("Chapter1").isLoaded);

        // A saved chapter and a nonzero difficulty make the overwrite prompt appear and make its
        // reset visible.
        Data.instance.currentScene = "Chapter2";
        ConfigData.instance.difficulty = 1;
        menu.openStartGameOptions();
        menu.open_EasyOrHard();  // no difficulty button in this build: story mode is asked at once
        Assert.True(menu._PromptWindow.activeSelf);
        Assert.Equal("是否开始新游戏？", menu.prompt_Text.text);
        // Cancelling the prompt returns to the start-game panel and leaves the difficulty as it
        // was.
        menu.Close_PromptWindow();
        Assert.True(menu.StartGameOptionsPanel.activeSelf);
        Assert.False(menu._PromptWindow.activeSelf);
        Assert.Equal(1, ConfigData.instance.difficulty);

        menu.Open_PromptWindow(menu.storyModeButton);
        // Confirming resets difficulty to 0 and loads the first listed chapter, not the saved
        // Chapter2.
        menu.YesExecute();
        Engine.Step(60);
        Assert.Equal(0, ConfigData.instance.difficulty);
        Assert.True(Data.instance.startGameOnMainMenu);
        Assert.Equal("Chapter1", Data.instance.currentScene);
        Assert.True(SceneManager.GetSceneByName("Chapter1").isLoaded);
        Assert.Empty(Engine.Exceptions);
    }

    // ---------- save slots ----------

    static Button Slot(Transform slots, string file) => slots.GetComponentsInChildren<Button>().First(b => Text(b, "fileName") == file);

    [Fact]
    public void PauseMenuListsTheSavesConvertsTheLegacyOneAndContinuesTheChosenSave()
    {
        var pause = PauseMenu(out _);
        var bg = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        // Registers a background sprite for Chapter1, so that save's slot can be checked for it.
        Collections.mFileButtonBgsDefinition.bgs.Add(new FileButtonBgInfos { sceneName = "Chapter1", sprite = bg });
        WriteSave("scene-2020-01-02-03-04-05.sav", "Chapter1", 2);
        // A save with no timestamp in its name is the legacy form that the menu converts.
        WriteSave("scene.sav", "Chapter2", 0, new Vector3(117.94f, 0, 0));

        pause.gameObject.SetActive(true);
        Engine.Step();

        // Opening the pause menu renames the legacy file to a timestamped one, so two saves remain
        // and neither is named scene.sav.
        var files = Directory.GetFiles(Application.persistentDataPath, "scene*").Select(Path.GetFileName).ToList();
        Assert.DoesNotContain("scene.sav", files);
        Assert.Equal(2, files.Count);
        var slots = pause.archivesVertical.transform;
        var old = Slot(slots, "scene-2020-01-02-03-04-05.sav");
        // The timestamp in the file name becomes the display name, with date and time separated by
        // three spaces.
        Assert.Equal("2020-01-02   03:04:05", Text(old, "displayName"));
        Assert.Equal("章Chapter1", Text(old, "sceneName"));
        Assert.Equal("2", Text(old, "savePointNumber"));
        Assert.Same(bg, old.transform.Find("SceneBg").GetComponent<Image>().sprite);
        var converted = Slot(slots, files.First(f => f != "scene-2020-01-02-03-04-05.sav"));
        Assert.Equal("章Chapter2", Text(converted, "sceneName"));
        // The converted save shows save point 3, not the 0 it was written with.
        Assert.Equal("3", Text(converted, "savePointNumber"));
        Assert.Equal(2, CollectionData.instance.saveFilesList.Count);
        // The load button's visibility follows the build setting.
        Assert.True(pause.loadButton.activeSelf == BuildSettingsLoader.LoadedSettings.showPauseMenuLoadButton);

        // Continuing picks the save by its file-name label, closes the pause menu and loads that
        // chapter at its save point.
        pause.ContinueGame(old.transform.Find("fileName").GetComponent<Text>());
        Engine.Step(60);
        Assert.False(pause.gameObject.activeSelf);
        Assert.Equal("Chapter1", Data.instance.currentScene);
        Assert.Equal(2, Data.instance.savePointNumber);
        Assert.True(SceneManager.GetSceneByName("Chapter1").isLoaded);
        Assert.Empty(Engine.Exceptions);
    }

    // ---------- chapters ----------

    static GameObject ChapterPrefab()
    {
        // Objects made inside `BuildingAssets` are used as a prefab that the chapter list copies
        // once per chapter.
        using (Engine.BuildingAssets())
        {
            var b = Button("ChapterButton", null);
            b.gameObject.AddComponent<Image>();
            Label("displayName", b.transform).gameObject.AddComponent<I18NUI>();
            Label("sceneName", b.transform);
            Go("LockImage", b.transform);
            return b.gameObject;
        }
    }

    static (GameObject root, ChapterMenuController chapters, MoveChapterButton move) ChaptersWindow(params string[] chapters)
    {
        GameObject root = null;
        StartDirector(Settings(chapters), () =>
        {
            root = Go("MainMenuCanvas");
            // The canvas starts inactive so a test can fill collection data before the list
            // builds.
            root.SetActive(false);
            var window = Go("ChaptersWindow", Go("allOptions", root.transform).transform);
            var content = Go("Content", window.transform);
            var list = content.AddComponent<ChapterMenuController>();
            list.chapterPrefab = ChapterPrefab();
            list.chapters = content.transform;
            var move = content.AddComponent<MoveChapterButton>();
            // A slide takes 0.5 s; `narrow` and `enlarge` are the scales of side and centre
            // chapters.
            move.time = 0.5f;
            move.narrow = new Vector3(0.5f, 0.5f, 1);
            move.enlarge = Vector3.one;
            move.allPoints = Go("Points", window.transform);
            move.pointBgsParent = move.allPoints.transform;
            using (Engine.BuildingAssets()) move.pointBg_Prefab = Button("PointBg", null).gameObject;
            move.Fill(window.transform, "back", "allPoints", "pointBgsParent");
        });
        // Looked up by path, because the callback only stores the root.
        var content = root.transform.Find("allOptions/ChaptersWindow/Content");
        return (root, content.GetComponent<ChapterMenuController>(), content.GetComponent<MoveChapterButton>());
    }

    [Fact]
    public void ChapterWindowListsVisibleChaptersWithLocksSlidesAndLoadsThePressedOne()
    {
        // A chapter name ending in * is left out of the list.
        var (root, chapters, move) = ChaptersWindow("Chapter1", "Secret*", "Chapter2", "Chapter3");
        // Only the first two chapters are marked reached, so the third shows its lock.
        CollectionData.instance.AddToScenes("Chapter1");
        CollectionData.instance.AddToScenes("Chapter2");
        root.SetActive(true);
        Engine.Step(3);

        Assert.Equal(new[] { "Chapter1", "Chapter2", "Chapter3" }, chapters.buttons.Select(b => Text(b, "sceneName")));
        Assert.Equal("章Chapter2", Text(chapters.buttons[1], "displayName"));
        Assert.Equal(new[] { false, false, true }, chapters.buttons.Select(b => b.transform.Find("LockImage").gameObject.activeSelf));
        Assert.Equal(3, move.points.Length);
        Assert.False(move.ArrowLeft.activeSelf);

        move.ButtonMoveToNext();
        // Ignored because the first slide is still running.
        move.ButtonMoveToNext();  // ignored while the first slide runs
        RunFor(0.6f);
        Assert.Equal(1, move.currentButton);
        // After the slide, the first chapter sits at x = -2500 and the second is centred at 0.
        Assert.Equal(-2500f, chapters.buttons[0].GetComponent<RectTransform>().anchoredPosition.x, 1);
        Assert.Equal(0f, chapters.buttons[1].GetComponent<RectTransform>().anchoredPosition.x, 1);
        // The page indicator has moved under the second point, and both arrows now show.
        Assert.Same(move.points[1].transform, move.point.transform.parent);
        Assert.True(move.ArrowLeft.activeSelf && move.ArrowRight.activeSelf);

        // Pressing a chapter hides the menu and loads that chapter as a game started from the main
        // menu.
        chapters.ChapterPressed((MenuButton)chapters.buttons[1]);
        Engine.Step(60);
        Assert.False(root.activeSelf);
        Assert.True(Data.instance.startGameOnMainMenu);
        Assert.Equal("Chapter2", Data.instance.currentScene);
        Assert.True(SceneManager.GetSceneByName("Chapter2").isLoaded);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AJumpOverChaptersIgnoresPressesUntilTheNewChapterHasStopped()
    {
        var (root, chapters, move) = ChaptersWindow("Chapter1", "Chapter2", "Chapter3", "Chapter4");
        root.SetActive(true);
        Engine.Step(3);
        // Jumps two chapters at once. The press after 0.6 s is dropped because the incoming
        // chapter is still moving, and 2.1 s in it rests centred at index 2.
        move.ButtonMoveToNext_02(2);
        RunFor(0.6f);
        move.ButtonMoveToNext();  // ignored: the incoming chapter is still sliding
        RunFor(1.5f);
        Assert.Equal(2, move.currentButton);
        Assert.Equal(0f, chapters.buttons[2].GetComponent<RectTransform>().anchoredPosition.x, 1);
    }

    // ---------- collection gallery ----------

    static Button Thumbnail(string name, Transform parent)
    {
        // A thumbnail has an image, a title, content text and a red-point sign, which is what the
        // gallery fills in.
        var b = Button(name, parent);
        b.gameObject.AddComponent<Image>();
        Label("Title", b.transform).gameObject.AddComponent<I18NUI>();
        Label("Content", b.transform);
        Go("RedPoint", b.transform).AddComponent<RedPointSign>();
        return b;
    }

    static InitCollectionsWindow Gallery(int thumbnails)
    {
        InitCollectionsWindow gallery = null;
        StartDirector(Settings("Chapter1"), () =>
        {
            var root = Go("CollectionsWindow");
            root.SetActive(false);
            gallery = root.AddComponent<InitCollectionsWindow>();
            gallery.moveScrollbar = root.AddComponent<MoveScrollbar>();
            root.AddComponent<HideRedPoints>();
            gallery.Fill(root.transform);
            // One set per category: its thumbnail parent, and an `AllRedPoints` with a tab dot and
            // one red-point sign per thumbnail.
            foreach (var (parent, points, prefix) in new[] { (gallery.parentCartoons, gallery.cartoonsAllRedPoints = Add<AllRedPoints>("CartoonPoints", root.transform), "Cartoon"),
                (gallery.parentCards, gallery.cardsAllRedPoints = Add<AllRedPoints>("CardPoints", root.transform), "Card"),
                (gallery.parentAnimations, gallery.animationsAllRedPoints = Add<AllRedPoints>("AnimationPoints", root.transform), "Animation") })
            {
                points.redPoint = Go("TabDot", points.transform);
                points.redPoints = Enumerable.Range(0, thumbnails).Select(i => Thumbnail(prefix + i, parent).GetComponentInChildren<RedPointSign>(true)).ToArray();
            }
            var defs = ScriptableObject.CreateInstance<TreasureBoxDefinition>();
            defs.cartoons = new List<CartoonInfos>();
            defs.BloodCells = new List<BloodCellInfos> { new BloodCellInfos { title = "血块一", content = "生命上限\r增加" } };
            foreach (var t in new[] { "漫画一", "漫画二", "漫画三" })
                defs.cartoons.Add(new CartoonInfos { title = t, content = t + "的故事\r", sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero) });
            root.transform.parent = null;
            // The `Collections` object is found even while inactive, and its definitions are
            // replaced with these test ones.
            var c = Object.FindObjectOfType<Collections>(true);
            c.treasureBoxDefinition = defs;
            c.cardsDefinition = ScriptableObject.CreateInstance<CardsDefinition>();
            c.cardsDefinition.cards = new CardInfosList();
            c.cardsDefinition.cards.Add(new CardInfos { title = "卡片一", content = "卡片" });
            c.animationDefinition = ScriptableObject.CreateInstance<AnimationsDefinition>();
            c.animationDefinition.animations = new List<AnimationsInfos>();
        });
        return gallery;
    }

    [Fact]
    public void GalleryShowsCollectedCartoonsWithRedPointsAndMarksOneSeen()
    {
        var gallery = Gallery(3);
        // The first comic is collected but unseen, the third is seen, and the second is not
        // collected.
        CollectionData.instance.cartoons.Add("漫画一", false);
        CollectionData.instance.cartoons.Add("漫画三", true);
        gallery.gameObject.SetActive(true);
        gallery.InitCartoons();

        var thumbs = gallery.parentCartoons.GetComponentsInChildren<Button>();
        // An uncollected entry gets an empty title and no sprite.
        Assert.Equal(new[] { "漫画一", "", "漫画三" }, thumbs.Select(b => Text(b, "Title")));
        Assert.Equal("漫画一的故事\r", Text(thumbs[0], "Content"));
        Assert.Same(Collections.mTreasureBoxDefinition.cartoons[2].sprite, thumbs[2].image.sprite);
        Assert.Null(thumbs[1].image.sprite);
        // Only unseen entries show a red point.
        Assert.Equal(new[] { true, false, false }, thumbs.Select(b => b.transform.Find("RedPoint").gameObject.activeSelf));
        // A seen entry after an unseen one leaves the tab and the collection button marked.
        Assert.True(gallery.cartoonButtonRedPoints.activeSelf);
        Assert.True(gallery.collectionButtonRedPoint.activeSelf);

        // Marking the entry seen sets its value true and saves it. Clearing the value in memory
        // and reloading the file brings `true` back.
        gallery.GetComponent<HideRedPoints>().SetRedPoint(thumbs[0]);
        Assert.False(thumbs[0].transform.Find("RedPoint").gameObject.activeSelf);
        Assert.True(CollectionData.instance.cartoons["漫画一"]);
        CollectionData.instance.cartoons["漫画一"] = false;
        HandleData.instance.ReadFileToCollectionData();
        Assert.True(CollectionData.instance.cartoons["漫画一"]);
        Assert.Empty(Engine.Exceptions);
    }

    // ---------- pick-up dialog ----------

    static PlayMakerFSM PlayerMessages()
    {
        var player = Go("Player");
        var fsm = player.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "消息转发";
        fsm.Fsm.AddState("Idle").AddTransition("AddBlood", "BloodAdded");
        fsm.Fsm.AddState("BloodAdded");
        Const.player = player;
        return fsm;
    }

    [Fact]
    public void PickUpDialogShowsAComicRecordsItAndAnimatesANewHealthPiece()
    {
        // Built only so the director has collection definitions; the gallery itself is not used.
        var gallery = Gallery(1);  // the Director's collection definitions
        var fsm = PlayerMessages();
        var dialog = Go("PickUpDialog");
        dialog.SetActive(false);
        var pickUp = dialog.AddComponent<CartoonsController>();
        var blood = Add<ShowBloodIncrease>("BloodIncrease", dialog.transform).Fill();
        foreach (var cell in new[] { blood.bloodCell01, blood.bloodCell02, blood.bloodCell03 }) Go("DAQ-FX-UI-HPParticle System", cell.transform);
        pickUp.showBloodIncrease = blood;
        pickUp.Fill(dialog.transform);
        foreach (var t in new[] { pickUp.cratoonContent, pickUp.contentHP, pickUp.cardContent }) t.gameObject.AddComponent<I18NUI>();
        dialog.SetActive(true);

        // The second argument picks the kind: 0 shows a comic, 1 a health piece.
        pickUp.ChangePickUpDialogShow("漫画二", 0);
        Assert.True(pickUp.Cartoon.activeSelf && pickUp.FX_Cartoon.activeSelf);
        Assert.False(pickUp.HP.activeSelf);
        Assert.Equal("漫画二", pickUp.title.text);
        // The trailing `\r` of the definition's content is dropped.
        Assert.Equal("漫画二的故事", pickUp.cratoonContent.text);
        Assert.Same(Collections.mTreasureBoxDefinition.cartoons[1].sprite, pickUp.CartoonImage.sprite);
        // A newly picked-up comic is recorded as unseen.
        Assert.False(CollectionData.instance.cartoons["漫画二"]);

        // With time stopped, the health animation must run on unscaled time to finish.
        Time.timeScale = 0;
        pickUp.ChangePickUpDialogShow("血块一", 1);
        Assert.False(pickUp.Cartoon.activeSelf);
        // The `\r` inside the content is removed, joining the two parts.
        Assert.Equal("生命上限增加", pickUp.contentHP.text);
        Assert.Equal(Color.green, pickUp.title.color);
        Assert.True(CollectionData.instance.bloodCells.ContainsKey("血块一"));
        Assert.False(InGameDialogController.animatorOver);
        Engine.Step(150);  // 0.6 s in, 1.2 s to the slot, on unscaled time
        Assert.True(InGameDialogController.animatorOver);
        // The new health piece sends the player's FSM an AddBlood event.
        Assert.Equal("BloodAdded", fsm.ActiveStateName);
        Assert.True(blood.bloodCell01.transform.Find("DAQ-FX-UI-HPParticle System").gameObject.activeSelf);

        // The same piece again only shows its text.
        fsm.Fsm.SetState("Idle");
        // A piece already recorded only shows its text, so the FSM stays in Idle.
        pickUp.ChangePickUpDialogShow("血块一", 1);
        Engine.Step(150);
        Assert.Equal("Idle", fsm.ActiveStateName);
        Assert.Empty(Engine.Exceptions);
    }

    // ---------- credits ----------

    static GameObject Prefab(string name, params string[] children)
    {
        // Child paths are split on "/". Parts ending in "Logo" become Images, the members part
        // becomes an empty container, and any other part becomes a Text label. A prefab with no
        // children gets a Text on its root.
        using (Engine.BuildingAssets())
        {
            var go = Go(name);
            foreach (var c in children)
            {
                var parent = go.transform;
                foreach (var part in c.Split('/'))
                    parent = parent.Find(part) ?? (part.EndsWith("Logo") ? Add<Image>(part, parent).transform : part == "成员们" ? Go(part, parent).transform : Label(part, parent).transform);
            }
            if (children.Length == 0) go.AddComponent<Text>();
            return go;
        }
    }

    [Fact]
    public void CreditsBuildTheEnglishRowsScrollAndReturnToTheMainMenuWhenTheMusicEnds()
    {
        CreditsController credits = null;
        StartDirector(Settings("Chapter1"));
        // English is chosen before the scene loads, so the rows are built with the English names.
        ConfigData.instance.languageSerialNumber = (int)SystemLanguage.English;
        Engine.RegisterScene("Epilogue", () =>
        {
            var root = Go("Credits");
            var bg = root.AddComponent<CreditsBgController>();
            bg.creditsDefinition = ScriptableObject.CreateInstance<CreditsDefinition>();
            bg.creditsDefinition.credit = new CreditsDefinition.CreditList();
            bg.creditsDefinition.credit.Add(new CreditsDefinition.Position { ChineseName = "程序", EnglishName = "Programming",
                names = { new CreditsDefinition.Name { ProfessionCH = "主程", ProfessionEn = "Lead", ChineseName = "张三", EnglishName = "San Zhang" } } });
            bg.creditsDefinition.credit.Add(new CreditsDefinition.Position { ChineseName = "鸣谢", EnglishName = "Thanks" });
            bg.creditsDefinition.thanks = new CreditsDefinition.ThanksList();
            bg.creditsDefinition.thanks.Add(new CreditsDefinition.Companies { ChineseName = "某公司", EnglishName = "Some Company" });
            bg.bg1 = Add<Image>("Bg1", root.transform);
            bg.bg2 = Add<Image>("Bg2", root.transform);
            bg.scrollbar = Add<Scrollbar>("Scrollbar", root.transform);
            bg.rollTime = 2; bg.duration = 0.5f; bg.changeTime = 0.5f;
            var music = Add<AkEvent>("CreditsMusic", root.transform);
            music.eventName = "Play_Credits";
            music.triggerList.Add("Start");
            music.useCallbacks = true;
            // The music's end-of-event callback calls the handler on the credits root.
            music.Callbacks.Add(new AkEvent.CallbackData { Flags = AkCallbackType.AK_EndOfEvent, FunctionName = "AkEventCallbackHandler", GameObject = root });
            credits = Add<CreditsController>("List", root.transform);
            credits.allNumbers = new List<GameObject>();
            credits.creditsBgController = bg;
            credits.contentTransform = Go("Content", root.transform).transform;
            credits.positionPrefab = Prefab("Position", "职位", "成员们");
            credits.professionPrefab = Prefab("Profession", "职位", "职位英文", "成员们");
            credits.namePrefab = Prefab("Name");
            credits.thankPrefab = Prefab("Thank", "EN-Logo", "CH-Logo", "ChineseName");
        });
        SceneManager.LoadScene("Epilogue", LoadSceneMode.Additive);
        Engine.Step();
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("Epilogue"));

        var rows = credits.contentTransform;
        // Three rows: two positions and one thanks entry.
        Assert.Equal(3, rows.childCount);
        Assert.Equal("Programming", Text(rows.GetChild(0), "职位"));
        var lead = rows.GetChild(0).Find("成员们").GetChild(0);
        Assert.Equal("Lead", Text(lead, "职位英文"));
        Assert.Equal("San Zhang", lead.Find("成员们").GetChild(0).GetComponent<Text>().text);
        // A position with no names hides its member container.
        Assert.False(rows.GetChild(1).Find("成员们").gameObject.activeSelf);
        Assert.Equal("Some Company", Text(rows.GetChild(2), "ChineseName"));
        // In English the Chinese logo is hidden.
        Assert.False(rows.GetChild(2).Find("CH-Logo").gameObject.activeSelf);

        RunFor(1f);
        var scroll = credits.creditsBgController.scrollbar.value;
        // Halfway through the 2 s roll the scrollbar is near 0.5, and by 2.2 s it has reached 0.
        Assert.InRange(scroll, 0.4f, 0.6f);
        RunFor(1.2f);
        Assert.Equal(0f, credits.creditsBgController.scrollbar.value);

        // Ending the music fires that callback, which loads the main menu scene and unloads
        // Epilogue.
        AkSoundEngine.EndEvent("Play_Credits");
        Engine.Step(60);
        Assert.True(SceneManager.GetSceneByName("SkyWalkerMainMenu").isLoaded);
        Assert.False(SceneManager.GetSceneByName("Epilogue").isLoaded);
        Assert.Empty(Engine.Exceptions);
    }

    // ---------- cutscene gallery ----------

    [Fact]
    public void CutsceneGalleryPlaysTheChosenVideoShowsItsTitleAndGoesBack()
    {
        AnimationUIVideoPlayer player = null;
        Button thumbnail = null;
        GameObject mainCamera = null, gallery = null;
        StartDirector(Settings("Chapter1"), () =>
        {
            var root = Go("AnimationsWindow");
            mainCamera = Go("Main Camera");
            gallery = Go("Thumbnails", root.transform);
            thumbnail = Button("Animation0", gallery.transform);
            Label("Title", thumbnail.transform, "序章");
            player = root.AddComponent<AnimationUIVideoPlayer>().Fill(root.transform, "mVideoSettings");
            player.stopAll.SetActive(false);
            player.objsToBeHidden = new[] { gallery };
            player.videoSettings = new[] { "序章", "终章" }.Select(n =>
            {
                var v = Add<VideoSettings>("Video" + n, root.transform);
                // Each clip is 2 s long, which sets when the test expects playback to end.
                v.clip = new UnityEngine.Video.VideoClip { name = n, length = 2 };
                v.gameObject.AddComponent<CloseMainCamera>().cameraObj = mainCamera;
                v.gameObject.SetActive(false);
                return v;
            }).ToArray();
            player.videoTexts = player.videoSettings.Select(v => { var t = Add<VideoText>("Title" + v.clip.name, root.transform); t.gameObject.SetActive(false); return t; }).ToArray();
        });

        // The video is chosen by the thumbnail's title text, matched to a clip name.
        player.SetVideoClip(thumbnail.transform.Find("Title").GetComponent<Text>());
        Engine.Step();
        Assert.Same(player.videoSettings[0], player.mVideoSettings);
        Assert.True(player.videoSettings[0].gameObject.activeSelf && player.stopAll.activeSelf);
        Assert.False(gallery.activeSelf);
        // Starting a video hides the gallery objects, and `CloseMainCamera` turns the main camera
        // off.
        Assert.False(mainCamera.activeSelf);

        RunFor(2.1f);  // the clip ends: its title shows and Back waits for it
        Assert.False(player.videoSettings[0].gameObject.activeSelf);
        Assert.True(player.videoTexts[0].gameObject.activeSelf);
        player.Back();
        // `Back` does not bring the gallery back while the title is still showing.
        Assert.False(gallery.activeSelf);

        // Once the title is done, the camera and gallery return, the current video is cleared, and
        // selection goes back to the thumbnail that was pressed.
        RunFor(8.2f);
        Assert.False(player.videoTexts[0].gameObject.activeSelf);
        Assert.True(mainCamera.activeSelf);
        Assert.Null(player.mVideoSettings);
        Assert.True(gallery.activeSelf);
        Assert.False(player.stopAll.activeSelf);
        Assert.Same(thumbnail.gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
        Assert.Empty(Engine.Exceptions);
    }
}
