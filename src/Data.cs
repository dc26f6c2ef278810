/*
 * Keeps the save state for the current chapter scene in a static instance and resets it when the
 * player enters a different chapter. SetCurrentScene accepts only scene names of non-hidden
 * chapters from the loaded build settings. Entering a new chapter clears the old scene's
 * collection time and this data, then writes a new scene save file unless saving is disabled.
 */
using System;
using System.Collections.Generic;      //Allows us to use Lists.
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class Data
{
    public static Data instance;
    public bool startGameOnMainMenu;

    [SerializeField]
    public string path;

    [SerializeField]
    public string versionNumber;

    [SerializeField]
    public string currentScene;

    /// <summary>
    /// Excluded from serialization, so this value is not kept in saved data.
    /// </summary>
    [System.NonSerialized]
    public string lastScene;

    [SerializeField]
    public string dataToSaveOfTheSceneStr;

    [SerializeField]
    public int savePointNumber;

    [SerializeField]
    public Vector3 resurrectionPosition;

    [SerializeField]
    public Quaternion resurrectionRotation;

    [SerializeField]
    public Dictionary<string, DescribePath> guidDic = new Dictionary<string, DescribePath>();

    [SerializeField]
    public Dictionary<string, string> dataToSaveOfTheScene = new Dictionary<string, string>();

    public static void SetCurrentScene(string sceneName)
    {
        BuildSettings settings = BuildSettingsLoader.LoadedSettings;
        List<string> chapterNames = new List<string>();
        foreach (ChapterDef chapter in settings.chapterDefinition.chapters)
        {
            if (!chapterNames.Contains(chapter.sceneName)&&chapter.hidden==false)
            {
                chapterNames.Add(chapter.sceneName);
            }
        }
        // ClearTime must run before ClearData, because ClearData empties currentScene. If saving
        // is disabled, the method returns early, which leaves currentScene empty and skips
        // AddToScenes.
        if (chapterNames.Contains(sceneName) && sceneName != instance.currentScene)
        {
            CollectionData.instance.ClearTime(instance.currentScene);
            instance.ClearData();

            if (settings.disableSave)
                return;

            Data.instance.currentScene = sceneName;

            HandleData.instance.sceneName = sceneName;
            // The file path is persistentDataPath, then "/scene-", then the DateStr result, then
            // ".sav".
            HandleData.instance.scenePath = Application.persistentDataPath + "/" + "scene-" + HandleData.instance.DateStr() + ".sav";

            HandleData.instance.SaveDataAsFile();
            HandleData.instance.CoverFile();
        }
        // This runs even when the scene is unchanged, so re-entering the current chapter still
        // calls AddToScenes.
        if (chapterNames.Contains(sceneName))
        {
            CollectionData.instance.AddToScenes(sceneName);
        }
    }

    public void ClearData()
    {
        currentScene = string.Empty;
        savePointNumber = 0;
        guidDic.Clear();
        dataToSaveOfTheScene.Clear();
        dataToSaveOfTheSceneStr = string.Empty;
        resurrectionPosition = new Vector3(0, 0, 0);
        resurrectionRotation = new Quaternion(0, 0, 0, 0);
    }

}
