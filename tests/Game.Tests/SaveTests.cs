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
    public SaveTests() { FreshRun(); }

    static PlayMakerFSM LeverFsm() => GameObject.Find("Lever").GetComponent<PlayMakerFSM>();

    // A checkpoint reached with the lever pulled and moved, the puzzle solved first when asked.
    static GameObject PlayToCheckpoint(bool solvePuzzle = true)
    {
        RegisterTriggerPrefab();
        GameObject player = null;
        LoadChapter("Chapter1", () => { Chapter(); player = Player(new Vector3(0, 0, -40)); });
        var lever = LeverFsm();
        lever.FsmVariables.GetFsmBool("isOn").Value = true;
        lever.FsmVariables.GetFsmInt("pulls").Value = 3;
        lever.FsmVariables.GetFsmFloat("angle").Value = 42.5f;
        lever.FsmVariables.GetFsmString("label").Value = "on";
        lever.FsmVariables.GetFsmQuaternion("handle").Value = Quaternion.Euler(30, 60, 0);
        lever.transform.position = new Vector3(2, 0, 1);
        if (solvePuzzle) Walk(player, new Vector3(0, 0, -3));
        Walk(player, new Vector3(0, 0, 20));
        Engine.Step(3);
        return player;
    }

    [Fact]
    public void StartingAChapterWritesADatedSaveAndPrunesTheOldSaveOfThatPlace()
    {
        Director();
        File.WriteAllText(Path.Combine(Dir, "scene-2000-01-01-00-00-00.sav"), "");
        CollectionData.instance.saveFilesList.Add(new CollectionData.SaveFileInfos { path = "scene-2000-01-01-00-00-00.sav", currentScene = "Chapter1", resurrectionPosition = Vector3.zero });

        Const.director.loadScene("Chapter1");
        Engine.Step(20);

        Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);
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
        Assert.Null(icon);
        Assert.Equal(1, Object.FindObjectsOfType<EnableCounter>(true).Single().enables);
        Assert.Empty(Engine.Exceptions);
    }

    // The player quits and starts the program again: the chapter is loaded afresh beside a new Director.
    static void Restart()
    {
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
        LeverFsm().FsmVariables.GetFsmInt("_scratch").Value = 9;

        Restart();

        var v = LeverFsm().FsmVariables;
        Assert.True(v.GetFsmBool("isOn").Value);
        Assert.Equal(3, v.GetFsmInt("pulls").Value);
        Assert.Equal(42.5f, v.GetFsmFloat("angle").Value);
        Assert.Equal("on", v.GetFsmString("label").Value);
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
        PlayToCheckpoint(solvePuzzle: false);

        Restart();

        Assert.False(LeverFsm().FsmVariables.GetFsmBool("isOn").Value);
        Assert.Equal(new Vector3(1, 0, 0), GameObject.Find("Lever").transform.position);
        Assert.True(GameObject.Find("Checkpoint").GetComponent<SaveGame>().AlreadySaved);
    }

    [Fact]
    public void ContinuingASaveFromTheMenuRestoresDataAndLoadsItsChapter()
    {
        Director();
        PlayToCheckpoint();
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
        Assert.Equal(save, Assert.Single(SaveFiles()));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDeveloperLoadCommandReadsAShippedCheckpointAndLoadsItsScene()
    {
        var file = Path.Combine(Path.GetDirectoryName(Here()), "Checkpoints", "Chapter2_2.bytes");
        Engine.RegisterResource("Checkpoints/Chapter2_2", new TextAsset(File.ReadAllBytes(file)));
        Director();
        ConsoleCommands.InitAllCommands();

        Assert.True(DevConsole.Console.Run("load Checkpoints/Chapter2_2"));
        Engine.Step(20);

        Assert.Equal("Chapter2", SceneManager.GetActiveScene().name);
        Assert.Equal(new Vector3(5, 0, 12), Data.instance.resurrectionPosition);
        Assert.Equal(2, Data.instance.savePointNumber);
        Assert.True(ReadCheckPointFile.developerIsReadingFile);
        Assert.Empty(Engine.Exceptions);
    }

    static string Here([System.Runtime.CompilerServices.CallerFilePath] string path = "") => path;

    [Fact]
    public void AFirstStartCreatesTheSettingsFilesStampedWithTheVersion()
    {
        Director();

        foreach (var f in new[] { "collect.sav", "config.sav", "local.cfg" })
            Assert.Contains("\"versionNumber\":\"" + Version + "\"", Json(f));
        Assert.Equal((int)SystemLanguage.English, ConfigData.instance.languageSerialNumber);
        Assert.Equal(10f, Object.FindObjectOfType<OptionsController_Game>().music_slider.value);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SavedSettingsAreAppliedAtTheStartAndAChangedOneIsWrittenBack()
    {
        WriteJson("config.sav", "{\"musicValue\":4,\"languageSerialNumber\":" + (int)SystemLanguage.French + "}");
        Director();
        var options = Object.FindObjectOfType<OptionsController_Game>();

        Assert.Equal(4f, options.music_slider.value);
        Assert.Equal(40f, AkSoundEngine.RTPCValues[AkSoundEngine.GetIDFromString("VolumeMusic")]);
        Assert.Equal(SystemLanguage.French, LanguageManager.inst.currentLanguage);
        Assert.Contains("\"versionNumber\":\"" + Version + "\"", Json("config.sav"));

        options.music_slider.value = 7;
        options.game_Music();
        options.SaveConfigDataToFile();
        Assert.Equal(7f, JsonUtility.FromJson<ConfigData>(Json("config.sav")).musicValue);
        Assert.Empty(Engine.Exceptions);
    }
}
