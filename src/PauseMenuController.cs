/*
 * Drives a layered pause menu. The panels work as a stack in orderList, whose last entry is the
 * visible panel: each Open_ method hides that panel and pushes a new one, and Back_2UI, Back_3UI,
 * close_ConfirmationPrompt or B_Back pop it again. Actions that need confirmation go through
 * Open_PromptWindows, which records the pressed button and an action key, and confirmationEvent
 * later dispatches on that key. SetBg sizes the shared backdrop to the shown panel's layout after
 * a short real-time delay. The Select helpers keep keyboard and gamepad focus, and Update restores
 * it after a mouse click. ResetSaveButtons fills the archive slot buttons from save files on disk.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class PauseMenuController : MonoBehaviour
{

    [Header("此游戏对象上的脚本")]
    public SwitchSituation switchSituation;
    [Header("此游戏对象上的脚本")]
    public PauseMenuUIAnimation pauseMenuUIAnimation;
    [Header("渐变板")]
    public GameObject fadeBoard;
    [Header("底板背景")]
    public GameObject bg;
    [Header("底板1")]
    public GameObject board1;
    [Header("底板2")]
    public GameObject board2;
    [Header("line1")]
    public GameObject line1;
    [Header("line2")]
    public GameObject line2;
    [Header("底板的Y轴")]
    public float board_Y;
    [Header("选择框背景")]
    public GameObject selectBg;
    [Header("大菱形")]
    public GameObject bigDiamond1;
    [Header("大菱形")]
    public GameObject bigDiamond2;


    [Header("确认提示界面")]
    public GameObject confirmationPrompt;
    [Header("确认提示界面的提示文字")]
    public Text promptText;
    [Header("确认提示界面的确认按钮")]
    public MenuButton yesButton;
    [Header("确认提示界面的取消按钮")]
    public MenuButton noButton;
    /// <summary>
    /// Button that opened the confirmation prompt. confirmationEvent hands it to the chosen action,
    /// and the chapter case needs it to know which chapter to start.
    /// </summary>
    MenuButton temp_MenuButton;
    /// <summary>
    /// Action key set by Open_PromptWindows and read by confirmationEvent. Its values must equal
    /// the literal case labels there, so the string fields holding them and those labels have to
    /// change together.
    /// </summary>
    string methodName;
    [Header("结束界面")]
    public GameObject gameOverUI;
    //主菜单
    [Header("第一层")]
    public GameObject firstFloor;
    [Header("第一层界面的按钮")]
    public VerticalLayoutGroup container;
    /// <summary>
    /// Buttons under container, gathered on each enable. selectDefault picks the first one whose
    /// object is active.
    /// </summary>
    Button[] buttons;
    //游戏暂停菜单
    [Header("第二层")]
    public GameObject secondFloor;
    [Header("第二层界面的章节界面")]
    public GameObject chaptersUI;
    [Header("第二层界面的章节按钮们")]
    public ChapterMenuController chapters;
    [Header("第二层界面的控制按钮们")]
    public GameObject options;
    float boardYInOptions;
    float boardYIncontrolUI;
    Button[] optionsButtons;
    Button[] controlUIButtons;

    [Header("第三层")]
    public GameObject thirdFloor;
    [Header("第三层界面的困难选择界面")]
    public GameObject difficultyUI;
    public Text currentDifficultyText;
    [Header("第三层界面的声音设置界面")]
    public GameObject soundsUI;
    [Header("第三层界面的控制界面")]
    public GameObject controlUI;
    [Header("第三层界面的四个存档界面")]
    public GameObject archivesUI;
    public GameObject loadButton;
    public GameObject archivesVertical;
    /// <summary>
    /// Save slot buttons under archivesVertical. ResetSaveButtons writes file names into every slot
    /// except the last one.
    /// </summary>
    Button[] archiveButtons;
    [Header("手柄界面")]
    public GameObject joystick;
    [Header("键盘界面")]
    public GameObject reconfig;
    [Header("修改按键的提示界面")]
    public GameObject RebindDialog;
    [Header("修改按键的覆盖提示界面")]
    public GameObject CoverageReminding;
    [Header("PS4手柄图")]
    public GameObject PS4_JoystickPic;
    [Header("xbox手柄图")]
    public GameObject Xbox_JoystickPic;

    [Header("第三层界面的语言选择界面")]
    public GameObject languageSelect;
    public Transform languageButtonsParent;
    public GameObject languageButtonPrefab;
    /// <summary>
    /// Filled at the end of IntiLanguage. Open_LanguageSelect iterates it, so IntiLanguage must
    /// have run before the language panel is opened.
    /// </summary>
    LanguageButtonInfo[] languageButtonInfos;
    [Header("语言")]
    public Text[] languageTexts;



    [Header("教学场景名字")]
    public string teachingSceneName;
    [Header("顺序列表")]
    public List<GameObject> orderList;

    /// <summary>
    /// Control that Update selects again after a mouse click lands outside the UI. SetSelect and
    /// SetSliderSelect keep only one of the pair set, while SetButtonSelected leaves currentSlider
    /// as it is.
    /// </summary>
    public Button currentButton;
    public Slider currentSlider;

    /// <summary>
    /// Names compared with input actions, button and object names, child names and file names.
    /// Several action keys below also appear as literal case labels in confirmationEvent and must
    /// stay equal to them.
    /// </summary>
    private string cancelStr = "Cancel";
    private string sceneStr = "scene";
    private string easyStr = "Easy";
    private string sendStr = "消息转发";
    private string modeChangeStr = "ModeChange";
    private string skyWalkerMainMenuStr = "SkyWalkerMainMenu";
    private string displayNameStr = "displayName";
    private string languaButtonBgStr = "languaButtonBg";
    private string restartStr = "Restart";
    private string open_RestartPromptStr = "open_RestartPrompt";
    private string teachingStr = "Teaching";
    private string open_TeachingPrompt = "open_TeachingPrompt";
    private string chaptersStr = "Chapters";
    private string chapterPressedStr = "ChapterPressed";
    private string mainMenu = "MainMenu";
    private string mainMenuPressedStr = "MainMenuPressed";
    private string lastStartStr = "LastStart";
    private string gameFromLastArchiveStr = "GameFromLastArchive";
    private string mainMenuOrNewGameButtonStr = "MainMenuOrNewGameButton";
    private string newGameStr = "newGame";
    private string scenesavStr = "scene.sav";
    private string fileNameStr = "fileName";
    private string emptyStr = "empty";
    private string sceneNameStr = "sceneName";
    private string savePointNumberStr = "savePointNumber";
    private string darkCloudBossStr = "DarkCloudBoss";
    private string darkCloudBoss_01Str = "DarkCloudBoss_01";
    private string darkCloudBoss_02Str = "DarkCloudBoss_02";
    private string sceneBgStr = "SceneBg";

    public EIU.EIU_ControlsMenu eIU_ControlsMenu;
    public OptionsController_Graphics optionsController_Graphics;

    /// <summary>
    /// Runs each time the menu is shown. Selecting the hidden button first moves focus off whatever
    /// gameplay had selected. selectDefault then waits for the end of the frame. A started
    /// coroutine runs only up to its first yield, so the buttons array filled a few lines below is
    /// already in place when the coroutine reads it.
    /// </summary>
    void OnEnable()
    {
        // Graphics options are reset to their defaults on every open, before the rest of the menu
        // state is rebuilt.
        optionsController_Graphics.gfx_setDefaults();
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        GameObject.Find("HiddenSelectionButton").GetComponent<Button>().Select();
        StartCoroutine(selectDefault());
        if (container != null)
        {
            buttons = container.GetComponentsInChildren<Button>();
        }
        if (options != null)
        {
            optionsButtons = options.GetComponentsInChildren<Button>();
        }
        if (controlUI != null)
        {
            controlUIButtons = controlUI.GetComponentsInChildren<Button>();
        }

        switchSituation.Init();

        ResetSaveButtons();
        // The stack is reset to the first floor alone and the other panels are hidden, so
        // navigation from an earlier opening does not carry over.
        orderList.Clear();
        orderList.Add(firstFloor);
        confirmationPrompt.SetActive(false);
        gameOverUI.SetActive(false);
        firstFloor.SetActive(true);
        chaptersUI.gameObject.SetActive(false);
        options.SetActive(false);
        difficultyUI.SetActive(false);
        soundsUI.SetActive(false);
        controlUI.SetActive(false);
        // GameObject.Find only finds active objects and returns null otherwise, in which case the
        // next line throws. Turning the object off and on in the same call runs its disable and
        // enable handlers.
        GameObject eventSystemUI = GameObject.Find("EventSystemUI");
        eventSystemUI.SetActive(false);
        eventSystemUI.SetActive(true);
        StartCoroutine(SetBg(firstFloor));
    }


    /// <summary>
    /// B_Back polls cancel input here every frame. A left click outside any UI element would leave
    /// nothing selected, so the recorded button or slider is selected again, giving gamepad
    /// navigation a starting point.
    /// </summary>
    void Update()
    {
        ShowJoystickPic();
        B_Back();

        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            if (currentButton != null)
            {
                currentButton.Select();
            }
            if (currentSlider != null)
            {
                currentSlider.Select();
            }
        }
    }

    //继续游戏的按键
    public void ContinuePressed(MenuButton sender)
    {
        // Resumes play by restoring the time scale and hiding the menu object. The sender is not
        // used.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();


        Time.timeScale = 1;


        gameObject.SetActive(false);

    }

    //在archive界面点击对应的存档按钮后
    //转到该存档文件对应的关卡
    public void ContinueGame(Text text)
    {
        // The text is an archive button's file name label. Only names containing "scene" are save
        // files, so an unfilled slot does nothing. Data is read from the file before the load,
        // because the scene to load is taken from Data.instance.currentScene afterwards.
        if (text.text.Contains(sceneStr))
        {
            UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
            pauseMenuUIAnimation.EnlargeShadingPlateScale();
            Data.instance.startGameOnMainMenu = true;
            HandleData.instance.ReadFileToData(text.text);

            secondFloor.SetActive(false);
            archivesUI.SetActive(false);
            gameObject.SetActive(false);
            Const.director.loadScene(Data.instance.currentScene);
        }
    }

    public void ChapterPressed(MenuButton sender)
    {
        // Push pattern shared by the Open_ methods: hide the current top of orderList, append the
        // new panel, then size the backdrop and select a control after their delays.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        secondFloor.SetActive(true);
        chaptersUI.gameObject.SetActive(true);
        orderList[orderList.Count - 1].SetActive(false);
        orderList.Add(chaptersUI);
        firstFloor.SetActive(false);
        StartCoroutine(SetBg(chaptersUI));
        StartCoroutine(SelectChaptersUI());
    }

    public void RestartPressed(MenuButton sender)
    {
        // The time scale goes back to 1 before the reload because a paused time scale persists
        // across scene loads. This scene's stored time and the level data are cleared first, so
        // the restart begins from a fresh state.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        Time.timeScale = 1;
        gameObject.SetActive(false);
        CollectionData.instance.ClearTime(SceneManager.GetActiveScene().name);
        Data.instance.ClearData();
        Const.director.loadScene(SceneManager.GetActiveScene().name);
    }
    //加载教学的关卡
    public void LoadTeachingLevel(MenuButton sender)
    {
        // Unpauses and hides the menu before the teaching scene loads. No sound or animation is
        // played here, because the confirm path has already played them.
        Time.timeScale = 1;
        gameObject.SetActive(false);
        Const.director.loadScene(teachingSceneName);
    }

    public void Open_Options(MenuButton sender)
    {
        // Options hides firstFloor by name as well as through the top-of-stack hide, since it is
        // only reached from the first floor.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        firstFloor.SetActive(false);
        secondFloor.SetActive(true);
        options.SetActive(true);
        orderList[orderList.Count - 1].SetActive(false);
        orderList.Add(options);
        StartCoroutine(SetBg(options));
        StartCoroutine(SelectOptionsUI());
    }

    public void SetDifficulty(MenuButton sender)
    {
        // A sender named Easy gives 0, and any other name gives 1. The difficulty label and config
        // file are updated first.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        if (sender.name == easyStr)
        {
            ConfigData.instance.difficulty = 0;
            currentDifficultyText.GetComponent<I18NUI>().setText("简单");
        }
        else
        {
            ConfigData.instance.difficulty = 1;
            currentDifficultyText.GetComponent<I18NUI>().setText("正常");
        }
        HandleData.instance.SaveConfigDataAsFile();

        // The value is written to the shared FSM event data before SendEvent, so the player's
        // state machine can read it when the ModeChange event arrives.
        Fsm.EventData.IntData = ConfigData.instance.difficulty;
        Const.player.FindFSM(sendStr).SendEvent(modeChangeStr);
    }
    public void Open_ArchivesUI(MenuButton sender)
    {
        // Unlike most panels, selection here happens immediately rather than after a coroutine
        // delay.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        firstFloor.SetActive(false);
        secondFloor.SetActive(true);
        archivesUI.SetActive(true);
        orderList[orderList.Count - 1].SetActive(false);
        orderList.Add(archivesUI);
        StartCoroutine(SetBg(archivesUI));
        SetButtonSelected(archivesUI);
    }

    public void GameFromLastArchive(MenuButton sender)
    {
        // Loads the scene recorded in Data.instance.currentScene. When that is empty, the active
        // scene is reloaded instead. Elapsed time is saved with false before leaving.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        gameOverUI.SetActive(false);
        CollectionData.instance.SaveTime(false);
        fadeBoard.SetActive(false);
        gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(Data.instance.currentScene))
        {
            Const.director.loadScene(Data.instance.currentScene);
        }
        else//没有找到存档文件，并且没有这关的残留数据
        {
            Const.director.loadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void MainMenuPressed(MenuButton sender)
    {

        // Saves elapsed time, unpauses, hides the overlays and this menu, then loads the main menu
        // scene by name.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        gameOverUI.SetActive(false);
        CollectionData.instance.SaveTime(false);
        Time.timeScale = 1;
        fadeBoard.SetActive(false);
        gameObject.SetActive(false);
        Const.director.loadScene(skyWalkerMainMenuStr);
    }

    public void LanguageItemPressed(MenuButton sender)
    {
        // The button's label text is parsed into a SystemLanguage, which is loaded and applied to
        // all localised UI at once.
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        SystemLanguage language = LanguageManager.StringToLanguage(sender.GetComponentInChildren<Text>().text);
        LanguageManager.inst.LoadLanguage(language);
        I18NUI.RefreshAll();

        // The text lookup is repeated on each pass. The saved value is the SystemLanguage, as in
        // IntiLanguage.
        for (int i = 0; i <languageTexts.Length; i++)
        {
            Text text = sender.GetComponentInChildren<Text>();
            if (text.text == languageTexts[i].text)
            {
                ConfigData.instance.languageSerialNumber = (int)language;
                HandleData.instance.SaveConfigDataAsFile();
            }
        }

    }

    /// <summary>
    /// Resolves the language from the stored number, applies it, and builds the language buttons. A
    /// stored 0 is treated as not chosen yet: the build default is taken, then replaced by the
    /// system language when that language is in the defined list. A stored 1 is replaced by
    /// English. Any other value is kept as it is.
    /// </summary>
    public void IntiLanguage(int languageSerialNumber)
    {
        if (languageSerialNumber == 0)
        {
            languageSerialNumber = (int)BuildSettingsLoader.LoadedSettings.defaultLanguage;
            ConfigData.instance.languageSerialNumber = (int)BuildSettingsLoader.LoadedSettings.defaultLanguage;

            SystemLanguage tempLanguage;
            // All Chinese variants fold into Chinese. For example, a system set to
            // ChineseTraditional becomes Chinese, which is used only if the list contains Chinese;
            // otherwise the build default stays.
            if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                tempLanguage = SystemLanguage.Chinese;
            }
            else
            {
                tempLanguage = Application.systemLanguage;
            }

            foreach (LanguageInfos languageInfo in BuildSettingsLoader.LoadedSettings.languagesDefinition.languages)
            {
                if (tempLanguage == languageInfo.value)
                {
                    ConfigData.instance.languageSerialNumber = (int)tempLanguage;
                    break;
                }
            }

            HandleData.instance.SaveConfigDataAsFile();
        }
        else if (languageSerialNumber == 1)
        {
            ConfigData.instance.languageSerialNumber = (int)SystemLanguage.English;

            HandleData.instance.SaveConfigDataAsFile();
        }

        // When useDefaultLanguage is on, this overrides every value above, including one the
        // player picked, provided that default appears in the language list.
        if (BuildSettingsLoader.LoadedSettings.languagesDefinition.useDefaultLanguage)
        {

            foreach (LanguageInfos languageInfo in BuildSettingsLoader.LoadedSettings.languagesDefinition.languages)
            {
                if (BuildSettingsLoader.LoadedSettings.languagesDefinition.defaultLanguage == languageInfo.value)
                {

                    ConfigData.instance.languageSerialNumber = (int)BuildSettingsLoader.LoadedSettings.languagesDefinition.defaultLanguage;

                    HandleData.instance.SaveConfigDataAsFile();
                }
            }
        }

        // The language is loaded and refreshed before the buttons exist. The buttons below get
        // their display names written directly.
        LanguageManager.inst.LoadLanguage((SystemLanguage)ConfigData.instance.languageSerialNumber);
        I18NUI.RefreshAll();

        // Each call instantiates a full set of buttons under languageButtonsParent, one per
        // defined language. The one matching the current language gets a darker background at
        // alpha 0.7 and is recorded as the highlighted one.
        foreach (LanguageInfos languageInfo in BuildSettingsLoader.LoadedSettings.languagesDefinition.languages)
        {
            GameObject button = Instantiate(languageButtonPrefab);
            // Assigning transform.parent keeps the world position, so local position and scale are
            // reset right after to place the button inside the layout.
            button.transform.parent = languageButtonsParent;
            button.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            button.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            button.transform.Find(displayNameStr).GetComponent<Text>().text = languageInfo.displayName;
            button.GetComponent<LanguageButtonInfo>().systemLanguage = languageInfo.value;
            button.GetComponent<LanguageButtonInfo>().mandyLogoTexture = languageInfo.mandyLogo;
            button.name = languageInfo.displayName;

            if ((int)languageInfo.value == ConfigData.instance.languageSerialNumber)
            {
                Image image = button.transform.Find(languaButtonBgStr).GetComponent<Image>();

                PausuMainMenuChangeLanguage.currentLanguageImageBg = image;
                image.color = new Color(0, 0, 0, 0.7f);
            }
        }
        languageButtonInfos = languageButtonsParent.GetComponentsInChildren<LanguageButtonInfo>();
    }

    public void Open_Difficulty(MenuButton sender)
    {
        // The label reflects the stored difficulty: 0 shows the easy text, and anything else the
        // normal text.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        if (ConfigData.instance.difficulty == 0)
        {
            currentDifficultyText.GetComponent<I18NUI>().setText("简单");
        }
        else
        {
            currentDifficultyText.GetComponent<I18NUI>().setText("正常");
        }
        options.SetActive(false);
        thirdFloor.SetActive(true);
        difficultyUI.SetActive(true);
        orderList[orderList.Count - 1].SetActive(false);
        orderList.Add(difficultyUI);
        StartCoroutine(SetBg(difficultyUI));
        SetButtonSelected(difficultyUI);
    }

    public void Open_SoundsUI(MenuButton sender)
    {
        // Sound settings select a slider instead of a button, which also clears currentButton.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        options.SetActive(false);
        thirdFloor.SetActive(true);
        soundsUI.SetActive(true);
        orderList[orderList.Count - 1].SetActive(false);
        orderList.Add(soundsUI);
        StartCoroutine(SetBg(soundsUI));
        SetSliderSelected(soundsUI);
    }
    public void Open_ControlUI(MenuButton sender)
    {
        // Same push pattern as the other third-floor panels. Back_3UI treats this panel specially
        // when leaving it.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        options.SetActive(false);
        thirdFloor.SetActive(true);
        controlUI.SetActive(true);
        orderList[orderList.Count - 1].SetActive(false);
        orderList.Add(controlUI);
        StartCoroutine(SetBg(controlUI));
        SetButtonSelected(controlUI);
    }

    public void Open_LanguageSelect(MenuButton sender)
    {

        // Every language button is recoloured before the panel is shown: the current language at
        // alpha 0.7 and the others at 0.4. This way the highlight follows any change made since
        // the last visit.
        foreach (LanguageButtonInfo info in languageButtonInfos)
        {
            Image image = (info).transform.Find("languaButtonBg").GetComponent<Image>();
            if ((int)info.systemLanguage == ConfigData.instance.languageSerialNumber)
            {

                PausuMainMenuChangeLanguage.currentLanguageImageBg = image;
                image.color = new Color(0, 0, 0, 0.7f);
            }
            else
            {
                image.color = new Color(0, 0, 0, 0.4f);
            }
        }


        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        options.SetActive(false);
        thirdFloor.SetActive(true);
        languageSelect.SetActive(true);
        orderList[orderList.Count - 1].SetActive(false);
        orderList.Add(languageSelect);
        StartCoroutine(SetBg(languageSelect));
        SetButtonSelected(languageSelect);
    }

    public void Open_Joystick(MenuButton sender)
    {
        // Joystick and keyboard panels are pushed on top without hiding options by name, relying
        // on the top-of-stack hide. Both select a slider rather than a button.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        thirdFloor.SetActive(true);
        joystick.SetActive(true);
        orderList[orderList.Count - 1].SetActive(false);
        orderList.Add(joystick);
        StartCoroutine(SetBg(joystick));
        SetSliderSelected(joystick);
    }

    public void Open_Reconfig(MenuButton sender)
    {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        reconfig.SetActive(true);
        orderList[orderList.Count - 1].SetActive(false);
        orderList.Add(reconfig);
        StartCoroutine(SetBg(reconfig));
        SetSliderSelected(reconfig);

    }

    public void Open_GameOverUI()
    {
        // The first floor is hidden but stays in orderList, so the stack becomes firstFloor
        // followed by gameOverUI. B_Back ignores cancel while gameOverUI is on top.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.ConfirmDialogStr);
        firstFloor.SetActive(false);
        StartCoroutine(GameOverUI());
    }

    private IEnumerator GameOverUI()
    {
        // Waits in real time so the coroutine still finishes while time is stopped. Pausing comes
        // last, after the panel is shown and pushed.
        yield return new WaitForSecondsRealtime(0.01f);
        bg.SetActive(false);
        gameOverUI.SetActive(true);
        StartCoroutine(SetUIButtonSelect(gameOverUI));
        orderList.Add(gameOverUI);
        Time.timeScale = 0;
    }
    public void close_ConfirmationPrompt(MenuButton sender)
    {
        // Pops the prompt and shows the panel below it, then resizes the backdrop and selects that
        // panel's first active button.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionCancelStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        confirmationPrompt.SetActive(false);
        // List.Remove deletes the first equal entry, so this pops the top only while each panel
        // appears at most once in orderList.
        orderList.Remove(orderList[orderList.Count - 1]);
        orderList[orderList.Count - 1].SetActive(true);
        StartCoroutine(SetBg(orderList[orderList.Count - 1]));
        SetButtonSelected(orderList[orderList.Count - 1].gameObject);
    }

    //向玩家表示是否继续某项操作
    public void Open_PromptWindows(MenuButton sender)
    {
        // The prompt is pushed like any panel. The sender's name is then checked in order, except
        // for the chapter case, which tests the parent's name. The first match sets the prompt
        // text and the action key.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.ConfirmDialogStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        confirmationPrompt.SetActive(true);
        StartCoroutine(SetBg(confirmationPrompt));

        orderList[orderList.Count - 1].SetActive(false);
        orderList.Add(confirmationPrompt);

        // Stored for confirmationEvent. The chapter action later needs this exact button.
        temp_MenuButton = sender;
        SetButtonSelected(confirmationPrompt);

        if (sender.gameObject.name == restartStr)
        {
            promptText.GetComponent<I18NUI>().setText("是否重新开始本关卡？");
            methodName = open_RestartPromptStr;
        }
        else if (sender.gameObject.name == teachingStr)
        {
            promptText.GetComponent<I18NUI>().setText("是否进入教学场景？");
            methodName = open_TeachingPrompt;
        }
        else if (sender.transform.parent.name == chaptersStr)
        {
            chaptersUI.gameObject.SetActive(false);
            promptText.GetComponent<I18NUI>().setText("是否开始此章节？");
            methodName = chapterPressedStr;
        }
        else if (sender.gameObject.name == mainMenu)
        {
            promptText.GetComponent<I18NUI>().setText("是否返回主菜单？");
            methodName = mainMenuPressedStr;
        }
        else if (sender.gameObject.name == lastStartStr)
        {
            promptText.GetComponent<I18NUI>().setText("是否从上一存档点开始游戏？");
            methodName = gameFromLastArchiveStr;
        }
        else if (sender.gameObject.name == mainMenuOrNewGameButtonStr)
        {
            // When the configured first chapter scene is the main menu scene itself, this button
            // returns there; otherwise it starts a new game. Time is paused while this prompt is
            // open.
            BuildSettings settings = BuildSettingsLoader.LoadedSettings;
            I18NUI i18nUI = sender.GetComponentInChildren<I18NUI>();

            switch (settings.chapterDefinition.firstSceneName)
            {
                case "SkyWalkerMainMenu":
                    promptText.GetComponent<I18NUI>().setText("是否返回主菜单？");
                    methodName = mainMenuPressedStr;
                    break;

                default:
                    promptText.GetComponent<I18NUI>().setText("是否开始新游戏？");
                    methodName = newGameStr;
                    break;
            }

            Time.timeScale = 0;
        }
    }

    public void NewGame()
    {
        // Clears this scene's time and the level data, then writes a fresh save for the first
        // chapter scene under a dated file name. CoverFile runs after that new save is written,
        // and the first scene loads last.
        gameOverUI.SetActive(false);
        CollectionData.instance.ClearTime(Data.instance.currentScene);
        Data.instance.ClearData();
        BuildSettings settings = BuildSettingsLoader.LoadedSettings;
        HandleData.instance.sceneName = settings.chapterDefinition.firstSceneName;
        HandleData.instance.scenePath = Application.persistentDataPath + "/scene-" + HandleData.instance.DateStr() + ".sav";
        HandleData.instance.SaveDataAsFile();
        //覆盖存档文件
        HandleData.instance.CoverFile();
        Const.director.loadScene(settings.chapterDefinition.firstSceneName);

        fadeBoard.SetActive(false);
        gameObject.SetActive(false);
    }

    public void confirmationEvent(MenuButton sender)
    {
        // Runs the action stored by Open_PromptWindows. A key matching no case only plays the
        // sound and animation.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        switch (methodName)
        {
            //重新开始本关卡
            case "open_RestartPrompt":

                RestartPressed(temp_MenuButton);
                break;
            //进入教学场景
            case "open_TeachingPrompt":

                LoadTeachingLevel(temp_MenuButton);
                break;

            //选择章节按钮按下
            case "ChapterPressed":

                // The chapter case unpauses and hides the menu itself, then lets the chapter
                // controller start the chapter chosen by the stored button.
                Time.timeScale = 1;
                gameObject.SetActive(false);
                chapters.ChapterPressed(temp_MenuButton);
                break;

            case "MainMenuPressed":

                MainMenuPressed(temp_MenuButton);
                break;

            case "GameFromLastArchive":

                GameFromLastArchive(temp_MenuButton);
                break;
            case "newGame":
                NewGame();
                break;
        }
    }

    #region 返回按钮
    public void Back_3UI(MenuButton sender)
    {
        // The cancel sound and animation play first.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionCancelStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        // Leaving the controls panel clears every graphics selection flag and saves the local
        // settings.
        if (controlUI.activeInHierarchy)
        {
            optionsController_Graphics.isFullscreeSelect = false;
            optionsController_Graphics.isAntiAliasSelect = false;
            optionsController_Graphics.isToggleVsyncSelect = false;
            optionsController_Graphics.isScreenResolutionSelect = false;
            optionsController_Graphics.isShadowsSelect = false;
            optionsController_Graphics.isTextureQualitySelect = false;
            optionsController_Graphics.isXReversionSelect = false;
            optionsController_Graphics.isYReversionSelect = false;
            optionsController_Graphics.isHandleVibrationSelect = false;

            HandleData.instance.SaveLocalConfigDataAsFile();
        }

        // The entry below the top is shown before the top is removed, so orderList must hold at
        // least two panels here.
        orderList[orderList.Count - 1].SetActive(false);
        orderList[orderList.Count - 2].SetActive(true);
        orderList.Remove(orderList[orderList.Count - 1]);
        StartCoroutine(SetBg(orderList[orderList.Count - 1]));
        SetButtonSelected(orderList[orderList.Count - 1]);
    }
    public void Back_2UI(MenuButton sender)
    {
        // Pops like Back_3UI but always returns to firstFloor.
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionCancelStr);
        pauseMenuUIAnimation.EnlargeShadingPlateScale();
        orderList[orderList.Count - 1].SetActive(false);
        orderList[orderList.Count - 2].SetActive(true);
        orderList.Remove(orderList[orderList.Count - 1]);
        firstFloor.SetActive(true);
        StartCoroutine(SetBg(orderList[orderList.Count - 1]));
        // Resets the selection frame to 500 wide with diamonds at -250 and 250, half the width
        // each way. With centred anchors, that places them on the frame's edges.
        selectBg.GetComponent<RectTransform>().sizeDelta = new Vector2(500, 100);
        bigDiamond1.GetComponent<RectTransform>().anchoredPosition = new Vector2(-250, 0);
        bigDiamond2.GetComponent<RectTransform>().anchoredPosition = new Vector2(250, 0);
        SetButtonSelected(firstFloor);

    }
    #endregion

    #region 选中对应的按键
    IEnumerator selectDefault()
    {
        // Waits until the end of the frame so the buttons activated in OnEnable are in place. It
        // then picks the first active one and clears currentSlider.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].gameObject.activeSelf)
            {
                buttons[i].Select();
                currentButton = buttons[i];
                currentSlider = null;
                break;
            }
        }
    }

    IEnumerator SelectChaptersUI()
    {
        // Waits 0.025 s in real time, which still passes while time is paused, before picking the
        // first active chapter button.
        yield return new WaitForSecondsRealtime(0.025f);
        Button[] temp_Buttons = chapters.gameObject.GetComponentsInChildren<Button>();
        for (int i = 0; i < temp_Buttons.Length; i++)
        {
            if (temp_Buttons[i].gameObject.activeSelf)
            {
                temp_Buttons[i].Select();
                currentButton = temp_Buttons[i];
                currentSlider = null;
                break;
            }
        }
    }

    IEnumerator SelectOptionsUI()
    {
        // Unlike SelectChaptersUI, this does not record the selected button in currentButton.
        yield return new WaitForSecondsRealtime(0.025f);
        Button[] temp_Buttons = options.gameObject.GetComponentsInChildren<Button>();
        for (int i = 0; i < temp_Buttons.Length; i++)
        {
            if (temp_Buttons[i].gameObject.activeSelf)
            {
                temp_Buttons[i].Select();
                break;
            }
        }
    }

    //延迟一帧后自动选择对应界面的按钮
    IEnumerator SetUIButtonSelect(GameObject obj)
    {
        // Selects the first button found, active or not. The loop never runs past its first pass,
        // and nothing is recorded in currentButton.
        yield return new WaitForSecondsRealtime(0);
        Button[] temp_Buttons = obj.gameObject.GetComponentsInChildren<Button>();
        for (int i = 0; i < temp_Buttons.Length; i++)
        {
            temp_Buttons[i].Select();
            break;
        }
    }

    public void SetButtonSelected(GameObject obj)
    {
        // Takes the first button whose own object is active. currentSlider is left as it is.
        Button[] buttons = obj.GetComponentsInChildren<Button>();
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].gameObject.activeSelf)
            {
                buttons[i].Select();
                currentButton = buttons[i];
                break;
            }
        }
    }
    public void SetButtonSelectedChapter()
    {
        // Same as SetButtonSelected on the chapter list, but it also clears currentSlider.
        Button[] buttons = chapters.GetComponentsInChildren<Button>();
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].gameObject.activeSelf)
            {
                buttons[i].Select();
                currentButton = buttons[i];
                currentSlider = null;
                break;
            }
        }
    }

    public void SetSliderSelected(GameObject obj)
    {
        // First active slider wins. It becomes the control Update restores, and currentButton is
        // cleared.
        Slider[] sliders = obj.GetComponentsInChildren<Slider>();
        for (int i = 0; i < sliders.Length; i++)
        {
            if (sliders[i].gameObject.activeSelf)
            {
                sliders[i].Select();
                currentSlider = sliders[i];
                currentButton = null;
                break;
            }
        }
    }
    #endregion

    #region b键返回
    public void B_Back()
    {
        // Cancel or Escape closes the innermost layer: an open prompt first, then the key rebind
        // overlays, then the top panel according to which floor it sits under. A top panel under
        // neither floor, such as firstFloor or gameOverUI, ignores the key.
        if (HardInputManager.instance.getKeyDown(cancelStr, false) || Input.GetKeyDown(KeyCode.Escape))
        {
            if (confirmationPrompt.activeInHierarchy)
            {
                close_ConfirmationPrompt(noButton);
            }
            else if (CoverageReminding.activeInHierarchy)
            {
                UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionCancelStr);
                CoverageReminding.SetActive(false);
                eIU_ControlsMenu.CloseRebindingDialog();
            }
            else if (RebindDialog.activeInHierarchy)
            {
                eIU_ControlsMenu.CancelRebinding();
            }
            else if (orderList[orderList.Count - 1].transform.parent == thirdFloor.transform)
            {
                Back_3UI(noButton);
            }
            else if (orderList[orderList.Count - 1].transform.parent == secondFloor.transform)
            {
                Back_2UI(noButton);
            }

        }
    }
    #endregion

    public void SetSelect(Button button)
    {
        button.Select();
        currentButton = button;
        currentSlider = null;
    }

    public void SetSliderSelect(Slider slider)
    {
        slider.Select();
        currentSlider = slider;
        currentButton = null;
    }

    public void CurrentButtonSelect()
    {
        // Requires currentButton to be set. It is null after SetSliderSelect or SetSliderSelected.
        currentButton.Select();
    }

    public void ShowJoystickPic()
    {
        // Called every frame from Update. For devices other than PS and XBox, both pictures keep
        // their last state.
        if (HardInputManager.instance.currentInputDevice == HardInputManager.InputDevice.PS)
        {
            PS4_JoystickPic.SetActive(true);
            Xbox_JoystickPic.SetActive(false);
        }
        else if (HardInputManager.instance.currentInputDevice == HardInputManager.InputDevice.XBox)
        {
            PS4_JoystickPic.SetActive(false);
            Xbox_JoystickPic.SetActive(true);
        }
    }

    public void ReFreshPromptPic()
    {
        I18NUI.RefreshAll();
    }

    //设置底板的大小，使其紧密贴合vertical Layout UI，从而实现与UI等高的底板
    IEnumerator SetBg(GameObject obj)
    {

        // The short real-time wait lets the layout group size itself first. Example: a layout 400
        // high and 600 wide gives halfY 470, so the 540-high boards sit at +470 and -470. With
        // centred pivots, their inner edges land at ±200, and the side lines go to x 301 and -300.
        yield return new WaitForSecondsRealtime(0.01f);
        // Only the first vertical layout group under the panel is measured. A panel without one
        // gets no backdrop.
        VerticalLayoutGroup vertical = obj.GetComponentInChildren<VerticalLayoutGroup>();
        if (vertical == null)
        {
            bg.SetActive(false);
        }
        if (vertical != null)
        {
            bg.SetActive(true);
            float halfY;
            halfY = vertical.GetComponent<RectTransform>().sizeDelta.y / 2 + 270;
            float x;
            x = vertical.GetComponent<RectTransform>().sizeDelta.x;
            board1.GetComponent<RectTransform>().sizeDelta = new Vector2(x, 540);
            board2.GetComponent<RectTransform>().sizeDelta = new Vector2(x, 540);
            board1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, halfY);
            board2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -halfY);
            line1.GetComponent<RectTransform>().anchoredPosition = new Vector2(vertical.GetComponent<RectTransform>().sizeDelta.x / 2 + 1, 0);
            line2.GetComponent<RectTransform>().anchoredPosition = new Vector2(-vertical.GetComponent<RectTransform>().sizeDelta.x / 2, 0);
        }
    }

    public void ResetSaveButtons()
    {
        // The load button starts hidden. With saving disabled, the method returns here and
        // archiveButtons is left as before.
        loadButton.gameObject.SetActive(false);
        BuildSettings settings = BuildSettingsLoader.LoadedSettings;
        if (settings.disableSave)
        {
            return;
        }
        // Look in the saves directory for save files
        FileButtonBgsDefinition fbbd = Collections.mFileButtonBgsDefinition;

        // 获得存档按钮
        archiveButtons = archivesVertical.GetComponentsInChildren<Button>();

        // 判断路径是否存在
        String savesDirectory = Application.persistentDataPath;
        if (Directory.Exists(savesDirectory))
        {
            // 获得路径上的所有sav文件
            DirectoryInfo dir = new DirectoryInfo(savesDirectory);
            // Files are collected from every subfolder of the data path and sorted by name,
            // ignoring case.
            FileInfo[] files = dir.GetFiles("*", SearchOption.AllDirectories).OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToArray();

            // 对存档按钮赋值
            int buttonCounter = 0;
            // Walks the files from the last name to the first, so the newest saves fill the buttons
            // first.
            for (int i = files.Length - 1; i >= 0; i--)
            {
                if (files[i].Name.StartsWith(sceneStr))
                {
                    // A file named exactly scene.sav is rewritten under a dated name. Its data is
                    // read, the save point index is found, the data is saved to the new path, and
                    // the old file is deleted. The method then starts over, so the scan sees the
                    // new file.
                    if (files[i].Name == scenesavStr)
                    {
                        string path = Application.persistentDataPath + "/scene-" + HandleData.instance.DateStr() + ".sav";
                        HandleData.instance.ReadFileToData(Path.GetRelativePath(Application.persistentDataPath, files[i].FullName));
                        for (int j = 0; j < CollectionData.positions.Length; j++)
                        {
                            // The resurrection x, rounded to one decimal, is matched against the
                            // positions as text. For example, 12.345 becomes 12.3 and matches an
                            // entry printing as 12.3. If several entries match, the last index
                            // wins.
                            var x = Math.Round(Data.instance.resurrectionPosition.x, 1, MidpointRounding.AwayFromZero);
                            if (x.ToString() == CollectionData.positions[j].ToString())
                            {
                                Data.instance.savePointNumber = j;
                            }
                        }
                        HandleData.instance.sceneName = Data.instance.currentScene;
                        HandleData.instance.scenePath = path;
                        HandleData.instance.SaveDataAsFile();
                        File.Delete(files[i].FullName);
                        ResetSaveButtons();
                        return;
                    }
                    // The last button is kept out of this. With five buttons, slots 0 to 3 are
                    // filled, and the scan stops once four files have been placed.
                    if (buttonCounter > archiveButtons.Length - 2)
                    {
                        break;
                    }
                    // 筛选出所有scene开头的sav文件
                    string fileNameWithoutExtension = files[i].Name.Replace(".sav", String.Empty);
                    // The name needs at least seven dash-separated parts or the indexing below
                    // throws. For example, scene-A-B-C-D-E-F.sav shows date A-B-C and time D:E:F.
                    string[] temp_Array = fileNameWithoutExtension.Split(new char[] { '-' });
                    string date = temp_Array[1] + "-" + temp_Array[2] + "-" + temp_Array[3];
                    string time = temp_Array[4] + ":" + temp_Array[5] + ":" + temp_Array[6];

                    // 文件总数若不为0则启用读取按钮
                    if (BuildSettingsLoader.LoadedSettings.showPauseMenuLoadButton)
                    {
                        loadButton.gameObject.SetActive(true);
                    }
                    // 对每个存档按钮都赋值
                    archiveButtons[buttonCounter].transform.Find(fileNameStr).GetComponent<Text>().text = files[i].Name;
                    archiveButtons[buttonCounter].transform.Find(displayNameStr).GetComponent<Text>().text = date + "   " + time;
                    archiveButtons[buttonCounter].transform.Find(emptyStr).GetComponent<I18NUI>().setText(" ");
                    buttonCounter++;
                }
            }
        }

        // The second pass reads each slot's file name label and skips slots that do not name an
        // existing file. Reading goes through the shared Data.instance, so after the loop it holds
        // slot 0's data, the last one read.
        for (int i = archiveButtons.Length - 2; i >= 0; i--)
        {
            string fileName = archiveButtons[i].transform.Find(fileNameStr).GetComponent<Text>().text;

            if (File.Exists(savesDirectory + "/" + fileName))
            {
                Data.instance.ClearData();
                HandleData.instance.ReadFileToData(fileName);
                // The chapter display name comes from the chapter whose scene matches the save.
                // With no match, the label keeps its previous text.
                foreach (ChapterDef chapterDef in settings.chapterDefinition.chapters)
                {

                    if (Data.instance.currentScene == chapterDef.sceneName)
                    {
                        archiveButtons[i].transform.Find(sceneNameStr).GetComponent<I18NUI>().setText(chapterDef.displayName);


                    }
                }
                archiveButtons[i].transform.Find(savePointNumberStr).GetComponent<Text>().text = string.Empty + Data.instance.savePointNumber;
                // Each readable save is also registered with CollectionData by path, scene and
                // resurrection position.
                CollectionData.SaveFileInfos saveFileInfos = new CollectionData.SaveFileInfos();
                saveFileInfos.path = fileName;
                saveFileInfos.currentScene = Data.instance.currentScene;
                saveFileInfos.resurrectionPosition = Data.instance.resurrectionPosition;
                CollectionData.instance.AddTo_saveFilesList(saveFileInfos);
                string sceneName;
                // DarkCloudBoss has two background entries: a zero resurrection position picks the
                // first, and any other position picks the second.
                if (Data.instance.currentScene == darkCloudBossStr)
                {
                    if (Data.instance.resurrectionPosition == Vector3.zero)
                    {
                        sceneName = darkCloudBoss_01Str;
                    }
                    else
                    {
                        sceneName = darkCloudBoss_02Str;
                    }
                }
                else
                {
                    sceneName = Data.instance.currentScene;
                }
                // Only the first background entry for the scene is used. A null sprite keeps the
                // image's current sprite, but the tint still becomes white.
                for (int j = 0; j < fbbd.bgs.Count; j++)
                {
                    if (fbbd.bgs[j].sceneName == sceneName)
                    {
                        Image image = archiveButtons[i].transform.Find(sceneBgStr).GetComponent<Image>();
                        if (fbbd.bgs[j].sprite != null)
                        {
                            image.sprite = fbbd.bgs[j].sprite;
                        }
                        image.color = Color.white;
                        break;
                    }
                }
            }
        }
    }
}
