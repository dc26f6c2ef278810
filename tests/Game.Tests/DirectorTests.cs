using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static DirectorSaveTests;

/// The Director scene as the host builds it, booted behind the Steam check: pausing, game over, hints and the
/// generated pause menu, driven by keys as a player presses them.
public class DirectorTests : FrameTest
{
    static void Press(KeyCode key) => MenuScene.Press(key);
    static Transform Canvas => GameObject.Find("MenuCanvas")?.transform;

    /// Boots the start (past the Steam check that the test has passed) and plays a chapter: a scene with its organizer, the ground and the player, whose camera holds
    /// the menus' click effect.
    internal static GameUI BootIntoChapter()
    {
        Engine.RegisterScene("Chapter1", () =>
        {
            new GameObject("SceneOrganizer", typeof(SceneOrganizer));
            new GameObject("Ground", typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(100, 0, 100);
            var cam = PlayerScene.BuildHere().CameraRig.transform.Find("Main Camera");
            PlayerScene.Child(cam.gameObject, "Quad").SetActive(false);
        });
        DirectorSaveTests.Boot();
        Const.director.loadScene("Chapter1");
        StepUntil(() => Playing("Chapter1"));
        return GameUI.instance;
    }

    static void Choose(string path)
    {
        ExecuteEvents.Execute(Canvas.Find(path).gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
        Engine.Step(2);
        Press(KeyCode.Return);
    }

    [Fact]
    public void EscapePausesIntoTheGeneratedMenuAndEscapeOrContinueResumes()
    {
        Steamworks.SteamAPI.StandInRunAsLocalUser("Tester");
        var ui = BootIntoChapter();
        Press(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.True(ui.menuObj.activeSelf);
        Assert.NotNull(Canvas.Find("首页/继续游戏"));

        Press(KeyCode.Escape);
        Assert.Equal(1, Time.timeScale);
        Assert.Null(Canvas);

        Press(KeyCode.Escape);
        Choose("首页/继续游戏");
        Assert.Equal(1, Time.timeScale);
        Assert.False(ui.menuObj.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheOptionsPageChangesAndSavesTheVolumeAndTheMainMenuEntryLeavesTheChapter()
    {
        Steamworks.SteamAPI.StandInRunAsLocalUser("Tester");
        BootIntoChapter();
        Press(KeyCode.Escape);
        Choose("首页/选项");
        var music = Canvas.Find("Options(Clone)/Buttons/音乐/Slider").GetComponent<Slider>();
        music.value = 3;
        Press(KeyCode.Escape);                               // back to the first page: the options are saved
        Engine.Step(2);
        ConfigData.instance = new ConfigData();
        HandleData.instance.ReadFileToConfigData();
        Assert.Equal(3, ConfigData.instance.musicValue);

        Choose("首页/主菜单");
        Assert.Equal("Return to the main menu?", Canvas.Find("HintInterface(Clone)/HintText").GetComponent<Text>().text);
        Press(KeyCode.Return);                               // 是
        StepUntil(() => Playing("SkyWalkerMainMenu"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GameOverFadesTheBoardInThenOpensTheGameOverMenu()
    {
        Steamworks.SteamAPI.StandInRunAsLocalUser("Tester");
        var ui = BootIntoChapter();
        GameUI.GameOver();
        Engine.Step(90);                                     // 0.3 s delay, then half of a 2 s fade
        Assert.InRange(ui.fadeBoard.GetComponent<Image>().color.a, 0.2f, 0.8f);
        Engine.Step(150);

        Assert.False(ui.fadeBoard.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Canvas.Find("GameOver(Clone)"));
        Assert.False(Canvas.Find("首页").gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AHintShowsItsLinesWithTheCurrentDevicesGlyphs()
    {
        Steamworks.SteamAPI.StandInRunAsLocalUser("Tester");
        var ui = BootIntoChapter();
        ui.showHint(ui, HintDataDefinition.SwitchPillarGet);
        var lines = GameObject.Find("HintArea").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();

        Assert.Equal(2, lines.Count);
        var glyphs = ui.inputAssets.getAsset(HardInputManager.instance.currentInputDevice);
        Assert.NotNull(glyphs);
        Assert.Same(glyphs, lines[0].GetComponentInChildren<TMP_Text>().spriteAsset);
        Assert.Empty(Engine.Exceptions);
    }
}
