/*
 * Prepares the global data singletons when the main menu starts, then sets up the menu from them.
 * Awake creates any missing Data, HandleData, CollectionData, ConfigData and LocalConfigData and
 * reads the three save files once. Start can unlock every collection, builds the collection
 * window, applies option defaults and the language, then stamps the build version into the data
 * and saves it. Start reads ConfigData, so Awake's loading must come first.
 */
using MELVILIX;
using DYPayTool;
using UnityEngine;
using UnityEngine.UI;

public class ReadFileToData : MonoBehaviour
{
    private void Awake ()
    {
        this.InitData ();
        this.InitHandleData ();
        this.InitCollectionData ();
        this.InitConfigData ();
        this.InitLocalConfigData ();

        // The flag is cleared after reading, so while this HandleData instance exists, later Awake
        // calls keep the data in memory instead of reading the files again.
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
        BuildSettings buildSettings = BuildSettingsLoader.LoadedSettings;
        // Saves the unlocks at once, so the collection file matches before the window is built.
        if (buildSettings.unlockAllCollections)
        {
            CollectionData.instance.UnlockAllCartoons ();
            CollectionData.instance.UnlockAllAnimations ();
            CollectionData.instance.UnlockAllCards ();
            HandleData.instance.SaveCollectionDataAsFile ();
        }
        this.initCollectionsWindow.InitCartoons ();
        this.initCollectionsWindow.InitAnimations ();
        this.initCollectionsWindow.InitCards ();
        this.optionsController_Game.game_setDefaults ();
        // Uses the saved language number, which the file read in Awake may have replaced.
        this.mainMenuController.IntiLanguage (ConfigData.instance.languageSerialNumber);

        string versionNumber = BuildSettingsLoader.Version.Trim ();
        this.InitVersionNumber (versionNumber);
        this.versionNumberText.text = versionNumber;
    }

    /// <summary>
    /// Each Init method creates its singleton only when none exists, so existing data survives
    /// reloading the scene.
    /// </summary>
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
    /// Writes one version string into all four data objects and the current scene name into
    /// HandleData, then saves the config, collection and local config files.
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
    
    [Header ("控制主菜单的脚本")]
    public MainMenuController mainMenuController;
    public InitCollectionsWindow initCollectionsWindow;
    public OptionsController_Game optionsController_Game;
    public Text versionNumberText;
}
