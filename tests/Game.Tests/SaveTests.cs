/*
 * Tests of the save system that run the game's own classes. Each test starts from a fresh run,
 * builds a director, and often loads Chapter1 with a player. Many then play to a checkpoint, reset
 * the engine and load the chapter again to see what the saved files put back. PlayToCheckpoint,
 * WaitForSave and Restart work as a chain. The first sets the lever's state and walks the player
 * in, the second steps frames until the saving icon hides, and the third rebuilds the program.
 * Other tests cover the settings and collection files, Steam achievements, chapter play times and
 * the pruning of dated saves.
 */
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SaveScene;

/// Saves, settings, collections, achievements and play time, run through the game's own classes.
public class SaveTests : FrameTest
{
    /// <summary>
    /// xUnit makes a new instance for each fact, so every test begins from FreshRun's state.
    /// </summary>
    public SaveTests() { FreshRun(); }

    /// <summary>
    /// The lever is looked up by name on each call, so after Restart this finds the lever of the
    /// newly loaded chapter.
    /// </summary>
    static PlayMakerFSM LeverFsm() => GameObject.Find("Lever").GetComponent<PlayMakerFSM>();

    // A checkpoint reached with the lever pulled and moved, the puzzle solved first when asked.
    static GameObject PlayToCheckpoint(bool solvePuzzle = true)
    {
        RegisterTriggerPrefab();
        GameObject player = null;
        LoadChapter("Chapter1", () => { Chapter(); player = Player(new Vector3(0, 0, -40)); });
        var lever = LeverFsm();
        // Five variables of five FSM types are set, so the restore test can check that each kind
        // comes back from the file.
        lever.FsmVariables.GetFsmBool("isOn").Value = true;
        lever.FsmVariables.GetFsmInt("pulls").Value = 3;
        lever.FsmVariables.GetFsmFloat("angle").Value = 42.5f;
        lever.FsmVariables.GetFsmString("label").Value = "on";
        lever.FsmVariables.GetFsmQuaternion("handle").Value = Quaternion.Euler(30, 60, 0);
        // The moved position (2,0,1) differs from the scene's own (1,0,0), which the unsolved-area
        // test expects after a reload.
        lever.transform.position = new Vector3(2, 0, 1);
        // Walking to z = -3 is what solves the area here; with solvePuzzle false the area stays
        // unsolved at the checkpoint.
        if (solvePuzzle) Walk(player, new Vector3(0, 0, -3));
        // Walking on to z = 20 crosses the checkpoint, whose saved resurrection point the tests
        // read as (0,1,21).
        Walk(player, new Vector3(0, 0, 20));
        // The save must finish before returning, because callers read SaveFiles right away.
        WaitForSave();
        return player;
    }

    [Fact]
    public void StartingAChapterWritesADatedSaveAndPrunesTheOldSaveOfThatPlace()
    {
        Director();
        // An empty old save of Chapter1 is seeded on disk and in the list, so loading that chapter
        // has an earlier save of the same place to prune.
        File.WriteAllText(Path.Combine(Dir, "scene-2000-01-01-00-00-00.sav"), "");
        CollectionData.instance.saveFilesList.Add(new CollectionData.SaveFileInfos { path = "scene-2000-01-01-00-00-00.sav", currentScene = "Chapter1", resurrectionPosition = Vector3.zero });

        Const.director.loadScene("Chapter1");
        Engine.Step(20);

        Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);
        // Exactly one file remains, so the seeded save was removed and the new one carries a
        // six-part date-and-time name.
        var save = Assert.Single(SaveFiles());
        Assert.Matches(@"^scene-\d{4}(-\d\d){5}\.sav$", save);
        Assert.Equal("Chapter1", ReadData(save).currentScene);
        Assert.Equal(save, Assert.Single(CollectionData.instance.saveFilesList).path);
        Assert.Contains("Chapter1", ReadCollections().scenesStr);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ReachingACheckpointWritesTheCheckpointAndTheSolvedAreaWithTheIconShownMeanwhile()
    {
        Director();
        PlayToCheckpoint();

        var data = ReadData(Assert.Single(SaveFiles()));
        Assert.Equal("Chapter1", data.currentScene);
        Assert.Equal(new Vector3(0, 1, 21), data.resurrectionPosition);
        Assert.Equal(1, data.savePointNumber);
        Assert.Contains("lever-guid", data.dataToSaveOfTheSceneStr);
        Assert.Contains("checkpoint-guid", data.dataToSaveOfTheSceneStr);
        var icon = GameObject.Find("SavingIndicator");
        // GameObject.Find skips inactive objects, so null here means the icon was hidden again
        // after the write.
        Assert.Null(icon);
        // One enable means the icon was shown exactly once for this checkpoint.
        Assert.Equal(1, Object.FindObjectsOfType<EnableCounter>(true).Single().enables);
        Assert.Empty(Engine.Exceptions);
    }

    // The file is written on a worker thread while the icon shows; frames go on until it hides again.
    static void WaitForSave()
    {
        // Single throws if there is no EnableCounter or more than one, including inactive ones.
        var icon = Object.FindObjectsOfType<EnableCounter>(true).Single().gameObject;
        // The wait is capped at 2000 one-millisecond sleeps. If the icon is still active after
        // that, the method returns anyway and the test's later assertions fail instead of hanging.
        for (int i = 0; i < 2000 && icon.activeSelf; i++) { System.Threading.Thread.Sleep(1); Engine.Step(); }
    }

    // The player quits and starts the program again: the chapter is loaded afresh beside a new Director.
    static void Restart()
    {
        // Everything in the engine is reset, so state that survives the restart can only come back
        // through the game's loading of its saves.
        Engine.Reset();
        FreshRun();
        Director();
        RegisterTriggerPrefab();
        LoadChapter("Chapter1", () => { Chapter(); Player(new Vector3(0, 0, -40)); });
    }

    [Fact]
    public void AChapterLoadedWithASavePutsBackTheStoredStateOfItsObjects()
    {
        Director();
        PlayToCheckpoint();
        // This is set after the save was written, so the expected 0 after the restart shows that
        // unsaved changes are not carried over.
        LeverFsm().FsmVariables.GetFsmInt("_scratch").Value = 9;

        Restart();

        var v = LeverFsm().FsmVariables;
        Assert.True(v.GetFsmBool("isOn").Value);
        Assert.Equal(3, v.GetFsmInt("pulls").Value);
        Assert.Equal(42.5f, v.GetFsmFloat("angle").Value);
        Assert.Equal("on", v.GetFsmString("label").Value);
        // The quaternion is compared by angle with a 10-degree margin after normalizing, allowing
        // for loss in the stored values.
        Assert.True(Quaternion.Angle(Quaternion.Euler(30, 60, 0), v.GetFsmQuaternion("handle").Value.normalized) < 10);
        Assert.Equal(0, v.GetFsmInt("_scratch").Value);
        Assert.Equal(new Vector3(2, 0, 1), GameObject.Find("Lever").transform.position);
        Assert.True(GameObject.Find("Checkpoint").GetComponent<SaveGame>().AlreadySaved);
        Assert.True(Object.FindObjectOfType<ReadArchivesController>().ifCompletedReadArchives);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnUnsolvedAreaIsNotSavedWhileTheStandAloneObjectsAre()
    {
        Director();
        // Without the puzzle step the checkpoint is still reached and saved.
        PlayToCheckpoint(solvePuzzle: false);

        Restart();

        // The lever shows its scene defaults, off and at (1,0,0), while the checkpoint below still
        // reports itself as saved.
        Assert.False(LeverFsm().FsmVariables.GetFsmBool("isOn").Value);
        Assert.Equal(new Vector3(1, 0, 0), GameObject.Find("Lever").transform.position);
        Assert.True(GameObject.Find("Checkpoint").GetComponent<SaveGame>().AlreadySaved);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASolvedAreaKeepsItsSavedStateThroughLaterCheckpoints()
    {
        Director();
        PlayToCheckpoint();
        Restart();
        // Two later checkpoints, each at its own place, reached before the area is solved again.
        var checkpoint = GameObject.Find("Checkpoint").GetComponent<SaveGame>();
        // Each pass moves the resurrection point, then saves directly and waits. After the next
        // restart the area has not been solved again, yet the lever must still come back on from
        // the first save.
        foreach (var z in new[] { 41f, 61f })
        {
            checkpoint.resurrectionPoint.position = new Vector3(0, 1, z);
            checkpoint.Save();
            WaitForSave();
        }

        Restart();

        Assert.True(LeverFsm().FsmVariables.GetFsmBool("isOn").Value);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ContinuingASaveFromTheMenuRestoresDataAndLoadsItsChapter()
    {
        Director();
        PlayToCheckpoint();
        // Only the file name is kept. The reset below clears everything else, and the chapter is
        // registered but not loaded, so the menu has to load it.
        string save = SaveFiles().Single();
        Engine.Reset();
        FreshRun();
        RegisterTriggerPrefab();
        Engine.RegisterScene("Chapter1", () => { Chapter(); Player(new Vector3(0, 0, -40)); });
        Director();

        Menu().ContinueGame(save);
        Engine.Step(20);

        Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(0, 1, 21), Data.instance.resurrectionPosition);
        Assert.True(LeverFsm().FsmVariables.GetFsmBool("isOn").Value);
        // Continuing writes no new save and prunes none; the same single file is there.
        Assert.Equal(save, Assert.Single(SaveFiles()));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDeveloperLoadCommandReadsAShippedCheckpointAndLoadsItsScene()
    {
        // The shipped resource files are registered so the path Checkpoints/Chapter2_2 can be
        // found.
        UnityPlayer.RegisterResourceFiles();
        Director();
        ConsoleCommands.InitAllCommands();

        // Run returns true for a command it recognizes. The load then needs the 20 frames below to
        // switch scenes.
        Assert.True(DevConsole.Console.Run("load Checkpoints/Chapter2_2"));
        Engine.Step(20);

        Assert.Equal("Chapter2", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(5, 0, 12), Data.instance.resurrectionPosition);
        Assert.Equal(2, Data.instance.savePointNumber);
        Assert.True(ReadCheckPointFile.developerIsReadingFile);
        Assert.Empty(Engine.Exceptions);
    }


    [Fact]
    public void AFirstStartCreatesTheSettingsFilesStampedWithTheVersion()
    {
        Director();

        // Each of the three files written on a first start must hold the current version string.
        foreach (var f in new[] { "collect.sav", "config.sav", "local.cfg" })
            Assert.Contains("\"versionNumber\":\"" + Version + "\"", Json(f));
        Assert.Equal((int)SystemLanguage.English, ConfigData.instance.languageSerialNumber);
        Assert.Equal(10f, Object.FindObjectOfType<OptionsController_Game>().music_slider.value);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SavedSettingsAreAppliedAtTheStartAndAChangedOneIsWrittenBack()
    {
        // The config holds only a music value of 4 and French, and it has no version stamp.
        WriteJson("config.sav", "{\"musicValue\":4,\"languageSerialNumber\":" + (int)SystemLanguage.French + "}");
        Director();
        var options = Object.FindObjectOfType<OptionsController_Game>();

        Assert.Equal(4f, options.music_slider.value);
        // The slider value 4 reaches the sound engine's VolumeMusic parameter as 40, ten times the
        // slider.
        Assert.Equal(40f, AkSoundEngine.RTPCValues[AkSoundEngine.GetIDFromString("VolumeMusic")]);
        Assert.Equal(SystemLanguage.French, LanguageManager.inst.currentLanguage);
        // Loading the file also rewrites it with the version added.
        Assert.Contains("\"versionNumber\":\"" + Version + "\"", Json("config.sav"));

        // Setting the slider alone is not enough: game_Music applies it and SaveConfigDataToFile
        // writes it. Reading the file back gives 7.
        options.music_slider.value = 7;
        options.game_Music();
        options.SaveConfigDataToFile();
        Assert.Equal(7f, JsonUtility.FromJson<ConfigData>(Json("config.sav")).musicValue);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The box is built inactive, so Unity delays Awake until SetActive(true). By then
    /// CollectionStore can read the title and dialog type that were added.
    /// </summary>
    static PlayMakerFSM TreasureBox(string title, int type)
    {
        var box = new GameObject("TreasureBox");
        box.SetActive(false);
        var fsm = box.AddComponent<PlayMakerFSM>();
        fsm.FsmVariables.AddVariable(new FsmString("CartoonTitle") { Value = title });
        fsm.FsmVariables.AddVariable(new FsmInt("DialogType") { Value = type });
        fsm.FsmVariables.AddVariable(new FsmBool("isOpen"));
        box.AddComponent<CollectionStore>();
        box.SetActive(true);
        return fsm;
    }

    [Fact]
    public void CollectionsAreKeptInCollectSavAndATakenTreasureBoxStartsOpen()
    {
        Director(more: CollectionDefinitions);
        var c = CollectionData.instance;
        // One item of each collection kind, a cloak and a cleared level are recorded before the
        // restart, so collect.sav must carry each one.
        c.AddElementInCartoons("C1"); c.AddElementInCartoons2("C1"); c.IncreaseBloodCellNumber("B1");
        c.AddElementInCards("01."); c.AddElementInAnimations("A1");
        CollectionData.ChangeCurrentCloakState("Red");
        c.AddToLevelmonstersDic_Die("Chapter1");

        Engine.Reset();
        FreshRun();
        Director(more: CollectionDefinitions);

        c = CollectionData.instance;
        Assert.Equal(new[] { "C1" }, c.cartoons.Keys);
        Assert.Equal(new[] { "B1" }, c.bloodCells.Keys);
        Assert.Equal(new[] { "01." }, c.cards.Keys);
        Assert.Equal(new[] { "A1" }, c.animations.Keys);
        Assert.True(c.cloakDic.ContainsKey("Red"));
        Assert.Equal("Red", CollectionData.GetCurrentCloakName());
        Assert.True(c.levelMonstersDic_Die["Chapter1"]);
        // Type 0 checks the title against cartoons and type 1 against blood cells. C2 was never
        // taken, so its box starts closed.
        Assert.True(TreasureBox("C1", 0).FsmVariables.GetFsmBool("isOpen").Value);
        Assert.False(TreasureBox("C2", 0).FsmVariables.GetFsmBool("isOpen").Value);
        Assert.True(TreasureBox("B1", 1).FsmVariables.GetFsmBool("isOpen").Value);
        Assert.Empty(Engine.Exceptions);
    }

    static bool Unlocked(CollectionData.Achievement a)
    {
        // The out value is whatever the Steam stats report for the achievement's enum name.
        Steamworks.SteamUserStats.GetAchievement(a.ToString(), out bool done);
        return done;
    }

    [Fact]
    public void AchievementsAndStatsReachSteamAndCollectSavAndTheLastOneGrantsPlatinum()
    {
        // Steam is switched on in the settings, and three frames let the stats arrive before
        // m_bStatsValid is checked.
        Steamworks.SteamAPI.StandInRunAsLocalUser("Tester");
        var settings = Settings();
        settings.steamAPI = true;
        Director(settings, CollectionDefinitions);
        Engine.Step(3);
        var c = CollectionData.instance;
        Assert.True(c.m_bStatsValid);

        CollectionData.Achievements(CollectionData.Achievement.SecretRoom);
        CollectionData.Achievements(CollectionData.Achievement.FirstBlood);
        Engine.Step(2);

        Assert.True(Unlocked(CollectionData.Achievement.SecretRoom));
        Assert.True(Unlocked(CollectionData.Achievement.FirstBlood));
        // The FirstBlood path also raises numberOfDeaths to 1, both in Steam and in collect.sav.
        Assert.True(Steamworks.SteamUserStats.GetStat("numberOfDeaths", out int deaths) && deaths == 1);
        var saved = ReadCollections();
        Assert.True(saved.Achieved_6);
        Assert.Equal(1, saved.numberOfDeaths);
        Assert.False(Unlocked(CollectionData.Achievement.Platinum));

        // Every achievement except Platinum and WakeUp is marked done in memory. Unlocking WakeUp
        // through the game then completes the set, and that grants Platinum.
        foreach (var a in c.m_Achievements)
            if (a.m_eAchievementID != CollectionData.Achievement.Platinum && a.m_eAchievementID != CollectionData.Achievement.WakeUp) a.m_bAchieved = true;
        CollectionData.Achievements(CollectionData.Achievement.WakeUp);

        Assert.True(Unlocked(CollectionData.Achievement.Platinum));
        Assert.True(ReadCollections().Achieved_1);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AchievementsWaitForSteamsStats()
    {
        Director(more: CollectionDefinitions);
        CollectionData.Achievements(CollectionData.Achievement.SecretRoom);
        // Without the Steam setup of the test above, the request leaves the saved flag unset.
        Assert.False(CollectionData.instance.Achieved_6);
    }

    // The director's fade ends and play resumes once the chapter is in.
    static void PlayChapter(string name, float seconds)
    {
        // Twenty frames let the director finish loading. Time scale is then set to 1 so RunFor
        // advances the Timer at full rate.
        Const.director.loadScene(name);
        Engine.Step(20);
        Assert.Equal(name, SceneManager.GetActiveScene().name);
        Time.timeScale = 1;
        RunFor(seconds);
    }

    [Fact]
    public void EachChapterKeepsItsPlayTimeAndBestTimeAndAllChaptersPassedGiveTheTotal()
    {
        // Each chapter holds only a Timer, so play time is all these tests measure.
        Engine.RegisterScene("Chapter1", () => new GameObject("Timer", typeof(Timer)));
        Engine.RegisterScene("Chapter2", () => new GameObject("Timer", typeof(Timer)));
        Director();

        // After 30 seconds SaveTime(false) records 30 as play time. shortestTime stays 0 because
        // the chapter is not yet passed.
        PlayChapter("Chapter1", 30);
        CollectionData.instance.SaveTime(false);
        Assert.Equal(30f, CollectionData.instance.ScenesInfosDic["Chapter1"].playTime, 1);
        Assert.Equal(0f, CollectionData.instance.ScenesInfosDic["Chapter1"].shortestTime);
        // 10 more seconds make Chapter1's run 40 when it is passed. Chapter2 adds 20, so the total
        // is 30 + 10 + 20 = 60.
        RunFor(10);
        Const.director.loadNextScene("Chapter1");
        Engine.Step(20);
        Time.timeScale = 1;
        RunFor(20);
        Const.director.loadNextScene("Chapter2");

        var saved = ReadCollections();
        Assert.Equal(60f, saved.allTime, 1);
        // The scene infos are a string-to-string dictionary stored as JSON, with each value itself
        // JSON, so they are decoded twice.
        var infos = JsonUtility.FromJson<Serialization<string, string>>(saved.ScenesInfosDicStr).ToDictionary();
        var ch1 = JsonUtility.FromJson<CollectionData.SceneInfos>(infos["Chapter1"]);
        Assert.True(ch1.isPassed);
        Assert.Equal(40f, ch1.shortestTime, 1);
        Assert.True(CollectionData.instance.m_Achievements[(int)CollectionData.Achievement.ShortestClearance].m_bAchieved);
        Assert.Empty(Engine.Exceptions);
    }

    static void OldSave(string name, string scene, Vector3 at)
    {
        // Each old save is an empty file plus a list entry, with the scene and resurrection point
        // given.
        File.WriteAllText(Path.Combine(Dir, name), "");
        CollectionData.instance.saveFilesList.Add(new CollectionData.SaveFileInfos { path = name, currentScene = scene, resurrectionPosition = at });
    }

    [Fact]
    public void PruningRemovesEverySaveOfThePlaceAndKeepsTheNewestFour()
    {
        Director();
        OldSave("scene-2000-01-01-00-00-01.sav", "Chapter1", Vector3.zero);
        OldSave("scene-2000-01-01-00-00-02.sav", "Chapter1", Vector3.zero);
        OldSave("scene-2000-01-01-00-00-03.sav", "Chapter2", Vector3.one);
        // Both Chapter1 saves go, the newer one too, and the Chapter2 save is listed first.
        Data.SetCurrentScene("Chapter1");
        Assert.Equal(2, SaveFiles().Length);
        Assert.Equal("scene-2000-01-01-00-00-03.sav", SaveFiles()[0]);

        // Two more Chapter2 saves at their own points are added. After the switch the list holds
        // four entries, and 03 is gone from disk.
        for (int i = 4; i <= 5; i++) OldSave("scene-2000-01-01-00-00-0" + i + ".sav", "Chapter2", Vector3.one * i);
        Data.SetCurrentScene("Chapter2");
        Assert.Equal(4, CollectionData.instance.saveFilesList.Count);
        Assert.DoesNotContain("scene-2000-01-01-00-00-03.sav", SaveFiles());
    }

    [Fact]
    public void ACheckpointOutsideTheActiveSceneIsRestoredUnderItsOwnScene()
    {
        Director();
        RegisterTriggerPrefab();
        GameObject player = null;
        LoadChapter("Chapter1", () => { Chapter(); player = Player(new Vector3(0, 0, -40)); });
        // Making the Director scene active before the checkpoint means the save happens while
        // Chapter1 is not the active scene.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("Director"));
        LeverFsm().FsmVariables.GetFsmBool("isOn").Value = true;
        Walk(player, new Vector3(0, 0, -3));
        Walk(player, new Vector3(0, 0, 20));
        WaitForSave();

        Restart();

        Assert.True(LeverFsm().FsmVariables.GetFsmBool("isOn").Value);
    }

    [Fact]
    public void AStoreWhoseGuidChangedIsRestoredByAHistoryGuidOrElseByItsPath()
    {
        Director();
        PlayToCheckpoint();
        // In all three cases the saved lever is matched to a store with a new guid. The first case
        // has the old guid in its history, the second has no history, and the third has an
        // unrelated one.
        foreach (var (guid, history) in new[] { ("new-guid", new[] { "lever-guid" }), ("new-guid", new string[0]), ("new-guid", new[] { "old-guid" }) })
        {
            Engine.Reset();
            FreshRun();
            Director();
            RegisterTriggerPrefab();
            LoadChapter("Chapter1", () =>
            {
                Chapter();
                // The guid is replaced while the chapter is built, before its saved data is
                // applied.
                var store = GameObject.Find("Lever").GetComponent<DataStore>();
                (store.guid, store.historyGuids) = (guid, history);
            });
            Assert.True(LeverFsm().FsmVariables.GetFsmBool("isOn").Value);
        }
    }

    [Fact]
    public void ANewestSaveIsTakenByItsDateAndAPlainSceneSavIsGivenADatedName()
    {
        Director();
        PlayToCheckpoint();
        string save = SaveFiles().Single();
        // A copy dated 2999 becomes the newest save. The original is renamed to a plain scene.sav,
        // and a 1999 save at (1,1,1) is added.
        File.Copy(Path.Combine(Dir, save), Path.Combine(Dir, "scene-2999-01-01-00-00-00.sav"));
        File.Move(Path.Combine(Dir, save), Path.Combine(Dir, "scene.sav"));
        WriteJson("scene-1999-01-01-00-00-00.sav", "{\"currentScene\":\"Chapter1\",\"resurrectionPosition\":{\"x\":1,\"y\":1,\"z\":1}}");

        Restart();

        // The 2999 copy wins by its date. scene.sav is renamed to a dated name, so three dated
        // files remain.
        Assert.Equal(new Vector3(0, 1, 21), Data.instance.resurrectionPosition);
        Assert.DoesNotContain("scene.sav", SaveFiles());
        Assert.Equal(3, SaveFiles().Length);
    }

    [Fact]
    public void AMissingOrEmptySaveOrCheckpointChangesNothing()
    {
        Director();
        // A missing file, a zero-byte file and a missing checkpoint resource are each read. None
        // of them may change the scene, the developer flag or the active scene.
        Data.instance.currentScene = "Chapter2";
        HandleData.instance.ReadFileToData("scene-missing.sav");
        File.WriteAllBytes(Path.Combine(Dir, "scene-empty.sav"), new byte[0]);
        HandleData.instance.ReadFileToData("scene-empty.sav");
        ReadCheckPointFile.DeveloperReadFile("Checkpoints/none");
        Engine.Step(5);

        Assert.Equal("Chapter2", Data.instance.currentScene);
        Assert.False(ReadCheckPointFile.developerIsReadingFile);
        Assert.Equal("Director", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }
}
