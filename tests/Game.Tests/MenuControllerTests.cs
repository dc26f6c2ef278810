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
        PauseMenuController pause = null;
        PlayMakerFSM fsm = null;
        StartDirector(Settings("Chapter1", "Chapter2"), () =>
        {
            var player = Go("Player");
            fsm = player.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "消息转发";
            fsm.Fsm.AddState("Idle").AddTransition("ModeChange", "ModeChanged");
            fsm.Fsm.AddState("ModeChanged");
            Const.player = player;

            var root = Go("PauseMenuCanvas");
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
            pause.secondFloor.transform.SetParent(root.transform);
            foreach (var panel in new[] { pause.options, pause.chaptersUI, pause.archivesUI }) panel.transform.SetParent(pause.secondFloor.transform);
            foreach (var panel in new[] { pause.difficultyUI, pause.soundsUI, pause.controlUI, pause.languageSelect }) panel.transform.SetParent(pause.thirdFloor.transform);
            Button("Difficulty", options);
            Button("Easy", pause.difficultyUI.transform);
            Button("Normal", pause.difficultyUI.transform);
            pause.languageTexts = new[] { Label("中文", pause.languageSelect.transform, "中文"), Label("English", pause.languageSelect.transform, "English") };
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
        Time.timeScale = 0;
        Engine.Step(2);

        pause.Open_Options(null);
        pause.Open_Difficulty(null);
        Assert.True(pause.difficultyUI.activeSelf);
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
}
