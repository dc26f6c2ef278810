/*
 * ScriptableObject asset, made from the ValdaDex/BuildSettings asset menu, that holds
 * configuration for one build. It covers the product name, define symbols, the scene list and the
 * chapter, splash and language definitions, plus debug switches for unlocking and saving. It also
 * has flags that choose which pause-menu, main-menu and thanks-scene buttons appear, and
 * idle-timeout settings. The PC section carries the Steam and Rail API switches with their app
 * IDs. BuildSettingsLoader publishes one instance as a static at runtime and reads steamAPI from
 * it to decide whether the Steam components are added.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ValdaDex/BuildSettings")]
public class BuildSettings : ScriptableObject
{

    /// <summary>
    /// Compile-time constants for two define-symbol names. Unlike the fields below, they are not
    /// serialized into the asset.
    /// </summary>
    public const string SymbolDisableSteamworks = "DISABLESTEAMWORKS";
    public const string SymbolDisableRailAPI = "DISABLERAILAPI";

    public string DefineSymbols;
    public string productName;

    [Malee.Reorderable]
    public SceneList scenes;
    public ChapterGroupDefinition chapterDefinition;
    public SplashScreenDefinition splashScreenDefinition;
    public LanguagesDefinition languagesDefinition;
    
    public bool unlockAllLevels;
    public bool disableSave;
    public bool unlockAllCollections;

    /// <summary>
    /// A field initialiser like this sets only the starting value of a newly created asset; a value
    /// already saved in an asset takes precedence.
    /// </summary>
    public SystemLanguage defaultLanguage = SystemLanguage.English;

    // Pause Menu
    [Header("Pause Menu")]
    public bool showChapterButton;
    public bool showTutorialButton;
    public bool showDifficultyButton;
    public bool showPauseMenuLoadButton;

    // MainMenu
    [Header("Main Menu")]
    public bool showFirstPageNewGameButton;
    public bool showFirstPageChapterButton;
    public bool showMainMenuChapterButton;
    public bool showCollectionButton;
    public bool showProductionTeamButton;
    public bool showQuiltyButton;
    public bool showMainMenuButton = true;
    public bool showLoadButton;
    public bool showLoadLastSaveButton = true;
    public bool showAudioButton = true;
    public bool showControlButton = true;
    public bool showLanguageButton = true;
    public bool showStartButton = true;
    public bool showMainMenuControlButton = true;
    public bool showQuitButton = true;
    public bool showSettingButton = true;
    public bool show_AudioButton = true;
    public bool showVideoButton = true;
    public bool showFullScreenButton = true;
    public bool showResolutionButton = true;
    public bool showAnti_aliasingButton = true;
    public bool showV_syncButton = true;
    public bool showMainMenuLanguageButton = true;
    public bool showISBN = true;

    /// <summary>
    /// The header reads: after some time without input in game, return to the main menu; after some
    /// time without input on the main menu, play a video.
    /// </summary>
    [Space(10)]
    [Header("游戏中一定时间没操作回主菜单,主菜单一定时间没操作播视频")]
    public bool noInputPlayVideo;
    public float mainMenuVideoDuration;
    public float noInputDuration;
    [Header("ThanksScene")]
    public bool showStoreButton = true;
    public bool showTwitteButton = true;
    public bool showFacebookButton = true;
    public bool showDiscordButton = true;
    public bool show_MainMenuButton = true;
    public bool showQQButton = true;
    // Pc
    [Space(10)]
    [Header("PC")]
    public bool steamAPI;
    public uint steamAppId;
    public bool railAPI;
    public uint railAppId;
    public bool onlyFourFiles = true;


}

/// <summary>
/// A concrete serializable subclass is needed because Unity does not serialize the generic
/// ReorderableArray directly; it lets the scenes field draw as a reorderable list.
/// </summary>
[System.Serializable]
public class SceneList : Malee.ReorderableArray<UnityEngine.Object> { }
