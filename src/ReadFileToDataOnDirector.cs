/*
 * Loads data the same way as the main-menu loader, for a scene run through the pause menu. Awake
 * creates missing singletons and reads the save files once while the HandleData flag allows it.
 * Start applies option defaults, sets the pause menu's language from ConfigData, then stamps and
 * saves the build version. It does not unlock collections, set up a collection window or show a
 * version label.
 */
using MELVILIX;
using DYPayTool;
using UnityEngine;
using UnityEngine.UI;

public class ReadFileToDataOnDirector : MonoBehaviour
{
    private void Awake ()
    {
        this.InitData ();
        this.InitHandleData ();
        this.InitCollectionData ();
        this.InitConfigData ();
        this.InitLocalConfigData ();

        // Cleared after reading, so another loader's Awake in a later scene will not reread the
        // files over the data already in memory.
        if (HandleData.instance.canReadFileToData)
        {
            HandleData.instance.ReadFileToCollectionData ();
            HandleData.instance.ReadFileToConfigData ();
            HandleData.instance.ReadFileToLocalConfigData ();
            HandleData.instance.canReadFileToData = false;
        }
    }
    
    private void Start ()
    {
        this.optionsController_Game.game_setDefaults ();
        // Reads languageSerialNumber only after Awake has had its chance to load ConfigData from
        // file.
        this.pauseMenuController.IntiLanguage(ConfigData.instance.languageSerialNumber);

        string versionNumber = BuildSettingsLoader.Version.Trim ();
        this.InitVersionNumber (versionNumber);
    }

    public void InitData ()
    {
        if(Data.instance == null)
        {
            Data.instance = new Data ();
        }
    }
    public void InitHandleData ()
    {
        if(HandleData.instance == null)
        {
            HandleData.instance = new HandleData ();
        }
    }
    public void InitCollectionData ()
    {
        if(CollectionData.instance == null)
        {
            CollectionData.instance = new CollectionData ();
        }
    }
    public void InitConfigData ()
    {
        if(ConfigData.instance == null)
        {
            ConfigData.instance = new ConfigData ();
        }
    }
    public void InitLocalConfigData ()
    {
        if(LocalConfigData.instance == null)
        {
            LocalConfigData.instance = new LocalConfigData ();
        }
    }

    /// <summary>
    /// Stamps the trimmed build version into Data, ConfigData, CollectionData and LocalConfigData,
    /// records the current scene in HandleData and saves all three files.
    /// </summary>
    public void InitVersionNumber (string buildSettingVersionNumber)
    {
        Data.instance.versionNumber =buildSettingVersionNumber;
        ConfigData.instance.versionNumber = buildSettingVersionNumber;
        CollectionData.instance.versionNumber = buildSettingVersionNumber;
        LocalConfigData.instance.versionNumber = buildSettingVersionNumber;
        HandleData.instance.sceneName = Data.instance.currentScene;
        HandleData.instance.SaveConfigDataAsFile ();
        HandleData.instance.SaveCollectionDataAsFile ();
        HandleData.instance.SaveLocalConfigDataAsFile ();
    }
    public PauseMenuController pauseMenuController;
    public OptionsController_Game optionsController_Game;
}
