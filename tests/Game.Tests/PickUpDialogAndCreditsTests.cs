using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuControllerScene;

/// The pick-up dialog's pause, resume and close on the A button (with a set-up player and a started GameUI),
/// and the credits' achievement (with Steam running for a local user), through the game's own classes.
public class PickUpDialogAndCreditsTests : FrameTest
{
    // ---------- pick-up dialog ----------

    /// Completes the Director's "GameUI" (built by PlayerScene) as the Director scene holds it: the UI camera, the
    /// canvas with its hint area, subtitle area, pause menu and menu, and the pick-up dialog (off); then started
    /// as the scene director starts it after a load.
    static PickUpDialogController StartGameUI()
    {
        PickUpDialogController dialog = null;
        var font = ScriptableObject.CreateInstance<FontDefinition>();
        font.fontForLanguageList = new FontForLanguageList();
        Engine.RegisterResource("Fonts/FontDefinitions/Normal", font);
        Engine.BuildScene(() =>
        {
            var gameUI = GameObject.Find("GameUI");
            Go("UICamera", gameUI.transform, typeof(Camera));
            var canvas = gameUI.transform.Find("GameCanvas");
            canvas.gameObject.AddComponent<Canvas>();
            var hints = Go("HintArea", canvas);
            for (int i = 0; i < 3; i++) Go("Text", Go("Hint" + i, hints.transform).transform, typeof(TextMeshProUGUI), typeof(I18NUI));
            Go("Text", Go("SubtitleArea", canvas).transform, typeof(TextMeshProUGUI));
            var ui = gameUI.AddComponent<GameUI>();
            ui.menuObj = canvas.Find("Menu").gameObject;
            ui.firstFloor = Go("FirstFloor", ui.menuObj.transform);
            ui.gameOverUI = Go("GameOverUI", canvas);
            ui.inputAssets = ScriptableObject.CreateInstance<InputAssetDefinition>();
            ui.inputAssets.inputAssets = Enum.GetNames(typeof(HardInputManager.InputDevice)).Select(d => new InputAsset { inputDeviceName = d, spriteAsset = new TMP_SpriteAsset() }).ToList();
            ui.pickUpDialog = Go("PickUpDialog", canvas);
            ui.pickUpDialog.SetActive(false);
            dialog = ui.pickUpDialog.AddComponent<PickUpDialogController>();
        });
        GameUI.instance.enabled = true;
        Engine.Step();
        return dialog;
    }

    static void PressA()
    {
        PlayerScene.Button("AButton", true);
        Engine.Step();
        PlayerScene.Button("AButton", false);
        Engine.Step();
    }

    [Fact]
    public void PickUpDialogPausesGivesThePlayerInputBackAndClosesOnAOnlyAfterItsDelay()
    {
        PlayerScene.Floor();
        var rig = PlayerScene.Build();
        var dialog = StartGameUI();
        var hints = GameObject.Find("GameUI").transform.Find("GameCanvas/HintArea");
        rig.Pgva.SetDisableInput(true);  // input and hints off beforehand: the dialog turns them back on
        GameUI.instance.hintDisabled = true;

        dialog.showDialog(0);
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Const.GetPlayerDisableInput());
        Assert.False(GameUI.instance.hintDisabled);

        // The press that opened it can't close it: A is ignored until delayTime has passed on real time.
        PressA();
        Assert.True(dialog.gameObject.activeSelf);
        Assert.False(hints.gameObject.activeSelf);
        var until = Time.unscaledTime + dialog.delayTime;
        while (Time.unscaledTime < until) Engine.Step();
        Engine.Step();
        Assert.True(hints.gameObject.activeSelf);
        Assert.Same(dialog, GameUI.instance.hintSource);
        Assert.Equal("A继续", hints.GetChild(0).GetComponentInChildren<TMP_Text>().text);
        Assert.Equal(0f, Time.timeScale);

        // A while a health piece still flies to its slot does nothing; afterwards it closes and resumes.
        InGameDialogController.animatorOver = false;
        PressA();
        Assert.True(dialog.gameObject.activeSelf);
        InGameDialogController.animatorOver = true;
        PressA();
        Assert.False(dialog.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(hints.gameObject.activeSelf);
        Assert.Null(GameUI.instance.hintSource);
        Assert.Empty(Engine.Exceptions);
    }

    // ---------- credits' achievement ----------

    [Fact]
    public void CreditsReachingTheBottomUnlockTheWakeUpAchievementOnSteamOnce()
    {
        Steamworks.SteamAPI.StandInRunAsLocalUser("Tester");
        var settings = Settings("Chapter1");
        settings.steamAPI = true;
        CreditsBgController bg = null;
        StartDirector(settings, () =>
        {
            Add<DataInteractionAndCreateCallbackImplement>("SteamStats");
            SaveScene.CollectionDefinitions();
            var root = Go("Credits");
            root.SetActive(false);
            bg = root.AddComponent<CreditsBgController>();
            bg.bg1 = Add<Image>("Bg1", root.transform);
            bg.bg2 = Add<Image>("Bg2", root.transform);
            bg.scrollbar = Add<Scrollbar>("Scrollbar", root.transform);
            bg.rollTime = 1; bg.duration = 0.5f; bg.changeTime = 0.5f;
        });
        Engine.Step(3);  // the stats request goes out and Steam's answer arrives
        Assert.True(CollectionData.instance.m_bStatsValid);
        bool Unlocked() { Steamworks.SteamUserStats.GetAchievement("WakeUp", out bool done); return done; }

        bg.gameObject.SetActive(true);
        RunFor(0.5f);
        Assert.False(Unlocked());
        RunFor(0.6f);
        Assert.Equal(0f, bg.scrollbar.value);
        Assert.True(Unlocked());
        Assert.True(CollectionData.instance.Achieved_30);
        CollectionData.instance.Achieved_30 = false;
        HandleData.instance.ReadFileToCollectionData();
        Assert.True(CollectionData.instance.Achieved_30);

        // Staying at the bottom doesn't unlock it again; Steam cleared meanwhile stays cleared.
        Steamworks.SteamUserStats.ResetAllStats(true);
        RunFor(0.5f);
        Assert.False(Unlocked());
        Assert.Empty(Engine.Exceptions);
    }
}
