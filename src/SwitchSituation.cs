/*
 * Sets which pause-menu buttons are visible for the current run mode. Init picks a situation
 * number, hides buttons for that situation, then sets most buttons from the build settings. The
 * build settings pass runs last and sets every button it touches. So from the switch, only hiding
 * optionButton in case 2 and handleMapPic in the default case remain.
 */
using MELVILIX;
using UnityEngine;

public class SwitchSituation : MonoBehaviour
{
    [Header ("1-会展,2-媒体,其他整数-正常游戏")]
    public int situationNumber;


    [Space (10)]
    public PauseMenuController pauseMenuController;
    
    [Header("第一层")]
    [Header ("第一层界面的按钮们")]
    public GameObject container;
    [Header ("手柄映射图")]
    public GameObject handleMapPic;
    [Header ("教学按钮")]
    public GameObject teachingButton;
    [Header ("选项按钮")]
    public GameObject optionButton;
    [Header ("章节按钮")]
    public GameObject chapterButton;
    [Header ("从上一个存档点开始按钮按钮")]
    public GameObject startFromLastButton;
    [Header ("主菜单按钮")]
    public GameObject returnMainmenuButton;
    

    [Space (10)]
    [Header("第二层")]
    [Header ("难度按钮")]
    public GameObject difficulty;
    [Header ("声音按钮")]
    public GameObject sound;
    [Header ("控制按钮")]
    public GameObject control;
    [Header ("语言按钮")]
    public GameObject language;
    [Header ("读取按钮")]
    public GameObject load;

    [Header ("正常游戏的章节按钮们")]
    public ChapterMenuController chapters01;
    [Header ("会展/媒体的章节按钮们(天空之城/巨树/神音/极目)")]
    public ChapterMenuController chapters02;

    public void Init()
    {
        // In the editor the inspector value is kept. In builds the kiosk flag gives 1 and is
        // checked first, then the journal flag gives 2, and with neither flag the inspector value
        // stays.
        if(!Application.isEditor)
        {
            if(Const.hasRuntimeFlags(Const.RuntimeFlags.KioskMode))
            {   
                this.situationNumber = 1;
            }else if(Const.hasRuntimeFlags(Const.RuntimeFlags.JournalMode)){
                this.situationNumber = 2;
            }
        }

        
        // For example, a build run with the journal flag gets 2: options, last-save and main-menu
        // buttons are hidden here, though the last two may be shown again below.
        switch(situationNumber)
        {
            case 1:
                startFromLastButton.SetActive (false);
                returnMainmenuButton.SetActive (false);

                difficulty.SetActive (false);
                sound.SetActive (false);
                control.SetActive (false);
                break;
            case 2:
            optionButton.SetActive (false);
                startFromLastButton.SetActive (false);
                returnMainmenuButton.SetActive (false);
                break;

            default:
            teachingButton.SetActive (false);
                handleMapPic.SetActive (false);
                break;
        }

        BuildSettings buildSettings = BuildSettingsLoader.LoadedSettings;

        // With saving disabled, the load-last-save button is hidden whatever
        // showLoadLastSaveButton said before.
        if(buildSettings.disableSave)
        {
            buildSettings.showLoadLastSaveButton = false;
        }
        // Set after the switch, so these build-settings values override the situation's choices
        // for chapter, tutorial, last-save, main-menu, difficulty, sound, control, language and
        // load buttons.
        chapterButton.SetActive (buildSettings.showChapterButton);
        teachingButton.SetActive (buildSettings.showTutorialButton);
        startFromLastButton.SetActive (buildSettings.showLoadLastSaveButton);
        returnMainmenuButton.SetActive (buildSettings.showMainMenuButton); 
        difficulty.SetActive (buildSettings.showDifficultyButton);   
        sound.SetActive (buildSettings.showAudioButton);
        control.SetActive (buildSettings.showControlButton);
        language.SetActive (buildSettings.showLanguageButton);
        load.SetActive (buildSettings.showPauseMenuLoadButton);
    } 
}
