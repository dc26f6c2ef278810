/*
 * Runs a layered Unity main menu: it opens and closes panels, keeps keyboard and gamepad focus on
 * a button or slider, shows confirmation prompts, and starts, continues or quits the game. Each
 * open method hides the top panel of orderList and pushes its own panel. The back methods hide the
 * top, reactivate the panel beneath it and pop, so orderList works as a navigation stack that
 * needs at least two entries before any back call. Focus and background fitting run as short
 * coroutines so they act after the new panel has been activated. Save slots are filled from files
 * under Application.persistentDataPath, and language buttons from the build settings.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using EIU;
using CollectionUI;

public class MainMenuController : MonoBehaviour
{
	/// <summary>
	/// Update reads layer 0 of this Animator and lets the stick scroll chapters only once the
	/// current state's normalized time reaches 1.
	/// </summary>
	private Animator anim;
	[Header("点击视频")]
	public AnimationUIVideoPlayer animationUIVideoPlayer;
	[Header("UI动画")]
	public UIAnimations uIAnimations;

	public string newGameSceneName;

	public int quickSaveSlotID;

	//第一层
	[Header("第一层")]
	public GameObject mainScreenPanel;

	[Header("第一层的按钮们")]
	public GameObject firstFloor_Buttons;

	/// <summary>
	/// Refilled on every OnEnable from firstFloor_Buttons; selectDefault walks it in hierarchy
	/// order.
	/// </summary>
	private Button[] Buttons;

	//第二层
	[Header("第二层")]
	public GameObject allOptionsPanel;

	private Transform[] allOptionsPanelChildren;

	[Header("第二层的选项界面")]
	public GameObject MainOptionsPanel;

	[Header("第二层的开始游戏界面")]
	public GameObject StartGameOptionsPanel;

	[Header("第二层的附加内容界面")]
	public GameObject ExtraContents;

	[Header("第二层的制作组界面")]
	public GameObject ProductionTeamWindow;

	[Header("第二层的修改按键界面")]
	public GameObject Reconfig;

	[Header("第二层的修改按键的提示界面")]
	public GameObject RebindDialog;

	[Header("第二层的修改按键的覆盖提示界面")]
	public GameObject CoverageReminding;

	[Header("第二层的修改按键的按键们")]
	public GameObject ControlsList;

	[Header("第二层的继续按钮")]
	public Button continueButton;

	[Header("第二层的存档按钮")]
	public Button archiveButton;

	[Header("第二层的继续按钮的Text")]
	public Text continueButtonText;

	//第一层按钮里面延伸出来的界面们
	private const string newGameStr="newGame";

	//第三层
	[Header("第三层")]
	public GameObject allOptions;
	/// <summary>
	/// B_Back and BackMouse compare this against the name of the top orderList entry. A panel with
	/// this name, or with joystickStr's name, is popped by back_2To3 before the parent-based routes
	/// are tried.
	/// </summary>
	private string _ReconfigStr="_Reconfig";
	private Transform[] allOptionsChildren;

	[Header("第二层里面的漫画界面")]
	public GameObject _CartoonsWindow;

	[Header("CartoonsWindow上的MoveScrollbar脚本")]
	public MoveScrollbar moveScrollbar;
	private string joystickStr="Joystick";

	/// <summary>
	/// When the top orderList entry has this name or cardicStr's name, BackMouse calls
	/// setImage.MoveBackImage instead of popping a panel.
	/// </summary>
	private string cartoonPicStr="CartoonPic";
	[Header("第二层里面的卡片界面")]
	public GameObject _CardsWindow;
	private string cardicStr="CardPic";

	[Header("第二层里面的动画界面")]
	public GameObject _AnimationsWindow;

	[Header("第三层的声音选项界面")]
	public GameObject soundOptions;

	[Header("第三层的控制选项界面")]
	public GameObject ControlsPanel;

	[Header("第三层的显示选项界面")]
	public GameObject GfxPanel;

	[Header("第三层的语言选项界面")]
	public GameObject _LanguageOptions;

	public Transform languageButtonsParent;

	public GameObject languageButtonPrefab;

	[Header("第三层的难度选项界面")]
	public GameObject _EasyOrHard;

	[Header("第三层的章节选项界面")]
	public GameObject ChaptersWindow;

	public Button backButton;

	public ChapterMenuController _ChaptersController;

	public MoveChapterButton Content_MoveChapterButton;

	[Header("第三层的存档界面")]
	public GameObject ArchivesWindow;

	public GameObject archivesVertical;

	private Button[] archiveButtons;

	[Header("第三层内部的简单描述文字")]
	public GameObject _EasyDescribeText;

	[Header("第三层内部的正常难度描述文字")]
	public GameObject _HardDescribeText;

	[Header("第三层内部的键盘鼠标映射图")]
	public GameObject _KeyboardMousePic;

	[Header("第三层内部的手柄映射图")]
	public GameObject _Joystick;

	[Header("Xbox手柄映射图")]
	public GameObject Xbox_JoystickPic;

	[Header("ps4手柄映射图")]
	public GameObject PS4_JoystickPic;

	[Header("Options Panel")]
	public GameObject _PromptWindow;

	public Text prompt_Text;

	/// <summary>
	/// Action key set by Open_PromptWindow and dispatched by YesExecute. Prompts that set no action
	/// leave the previous value in place.
	/// </summary>
	private string YesToBeExecuted;

	private string NoToBeExecuted;

	public GameObject YesButton;

	public GameObject NoButton;

	public float loadSceneDelayTime=0.2f;

	/// <summary>
	/// Navigation stack of open panels, with the last entry on top. OnEnable pushes
	/// firstFloor_Buttons, each open method pushes its panel, and each back method pops one entry.
	/// </summary>
	public List<GameObject> orderList=new List<GameObject>();

	private string leftStickXAxis_MenuStr="LeftStickXAxis_Menu";
	private string leftStickYAxis_MenuStr="LeftStickYAxis_Menu";

	// The currently selected button.
	public Button currentButton;
	public Slider currentSlider;

	public GameObject extraButton;
	public GameObject productionTeamButton;
	public GameObject controlButton;
	public GameObject quitButton;
	public GameObject quiltyButton;
	public GameObject loadButton;
	public GameObject chapterButton;
	public GameObject firstPageNewGameButton;
	public GameObject firstPageChapterButton;
	public GameObject startButton;
	public GameObject settingButton;

	public GameObject audioButtno;
	public GameObject videoButton;
	public GameObject fullScreenButton;
	public GameObject resolutionButton;
	public GameObject anti_aliasingButton;
	public GameObject v_syncButton;

	public GameObject languageButton;

	public Button storyModeButton;

	public GameObject backButon;

	private MenuButton currentMenuButton;

	public VerticalLayoutGroup languagesVerticalLayoutGroup;

	public EIU_ControlsMenu eIU_ControlsMenu;

	public SetImage setImage;

	public OptionsController_Graphics optionsController_Graphics;

	private const string submit = "Submit";
	private const string cancelStr="Cancel";
	private const string quitStr="Quit";
	[Header("说明字")]
	public Text ExplainText;
	[Header("说明板")]
	public GameObject ExplainBoard;

	[Header("选择框")]
	public GameObject SelectionFram;

	/// <summary>
	/// Set by Open_PromptWindow to 1 for the challenge button and 0 for the story button. It is
	/// copied to ConfigData only when a new game actually starts.
	/// </summary>
	private int temp_Difficulty;

	private const string chaptersStr="Chapters";
	private const string lockImageStr="LockImage";
	private const string enterChapterStr="EnterChapter";
	private const string challengeModeButtonStr="ChallengeModeButton";
	private const string storyModeButtonStr="StoryModeButton";
	private StandaloneInputModule module;
	[Header("底板背景1")]
	public GameObject bg1;

	[Header("背景1底板1")]
	public GameObject bg1_Image1;

	[Header("背景1底板2")]
	public GameObject bg1_Image2;

	[Header("line1")]
	public GameObject line1;

	[Header("line2")]
	public GameObject line2;

	public MeshRenderer mandyLogoMeshRenderer;

	public Texture texture;
	/// <summary>
	/// Marks save files in ResetSaveButtons. ContinueGame also uses it to accept a slot whose text
	/// holds a save file name.
	/// </summary>
	private const string sceneStr="scene";
	private const string nameStr="Name:";
	/// <summary>
	/// A file with exactly this name is read, saved again under a timestamped name and then deleted
	/// by ResetSaveButtons.
	/// </summary>
	private const string scenesavStr="scene.sav";

	private const string fileNameStr="fileName";
	private const string displayNameStr="displayName";
	private const string emptyStr="empty";
	private const string sceneNameStr="sceneName";
	private const string savePointNumberStr="savePointNumber";
	private const string darkCloudBossStr="DarkCloudBoss";
	private const string darkCloudBoss_01Str="DarkCloudBoss_01";
	private const string darkCloudBoss_02Str="DarkCloudBoss_02";
	private const string sceneBgStr="SceneBg";

	void  Awake()
	{
		// Deactivating here does not stop Awake, so button visibility and the save slots below are
		// still set up.
		if (GameUI.instance.useNewPauseMenu) {
			gameObject.SetActive(false);
		}
		ShowButtonsAccordingToBuildSettings();
		ResetSaveButtons();
	}

	void  OnEnable ()
	{


		// Each enable adds firstFloor_Buttons to orderList again, hides the prompt, and after 0.3s
		// focuses the first active main button.
		uIAnimations.EnlargeShadingPlateScale();

		//Add new game to order list;
		orderList.Add(firstFloor_Buttons);


		_PromptWindow.SetActive(false);

		// Collected before selectDefault starts, because that coroutine walks this array.
		Buttons=firstFloor_Buttons.GetComponentsInChildren<Button>();

		StartCoroutine(selectDefault());

		bg1.SetActive(true);
		mainScreenPanel.SetActive(true);
		firstFloor_Buttons.SetActive(true);

		ExplainBoard.SetActive(false);
	}

	void Start()
	{
		module=transform.root.GetComponentInChildren<StandaloneInputModule>();
		anim=GetComponent<Animator>();

		allOptionsChildren=allOptions.GetComponentsInChildren<Transform>();
		allOptionsPanelChildren=allOptionsPanel.GetComponentsInChildren<Transform>();


		//给操作按键的东西注册一个事件;


		Button[] controlsButtonlist=ControlsList.GetComponentsInChildren<Button>();
		// Every button under ControlsList gets openRebindDialog as a click listener. Clicking any
		// binding therefore hides the list and shows the rebind dialog.
		foreach (var controlsButton in controlsButtonlist) {
			controlsButton.onClick.AddListener(openRebindDialog);
		}

		StartCoroutine(SetBg(mainScreenPanel));
	}

	void Update()
	{
		// Runs every frame so the gamepad picture follows the device last reported by the input
		// manager. Any device other than PS or XBox leaves both pictures unchanged.
		ShowJoystickPic();

		// Chapter scrolling waits until the current animation on layer 0 has played through once
		// (normalizedTime ≥ 1).
		if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f){
			HandleControlChaptersMove();
		}
		// With the chapter window open, pushing the stick up past 0.9 refocuses the current
		// chapter button and pushing it down past -0.9 focuses backButton. Sideways moves use a
		// lower threshold of 0.7.
		if(ChaptersWindow.activeInHierarchy){
			if(HardInputManager.instance.getAxis(leftStickYAxis_MenuStr)>0.9f){
				Content_MoveChapterButton.buttons[Content_MoveChapterButton.currentButton].GetComponent<Button>().Select();
			}else if(HardInputManager.instance.getAxis(leftStickYAxis_MenuStr)<-0.9f){
				backButton.Select();
			}
		}
		// Checked every frame for the cancel action or Escape.
		B_Back();
	}

	public void openReconfig(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptionsPanel.SetActive(true);
		Reconfig.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);

		// Runs at once with no delay and focuses the first active slider in the panel, not a
		// button.
		SetSlider_Select(Reconfig);
		orderList.Add(Reconfig);
		bg1.SetActive(false);
	}

	public void openJoystickPic(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptionsPanel.SetActive(true);
		_Joystick.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		SetSlider_Select(_Joystick);
		orderList.Add(_Joystick);
		bg1.SetActive(false);

	}

	public void openOptions(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptionsPanel.SetActive(true);
		MainOptionsPanel.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		// The panel is activated before it is pushed. Focus and background fitting then run 0.05s
		// later through coroutines.
		StartCoroutine(SetButtonSelect(MainOptionsPanel));
		orderList.Add(MainOptionsPanel);
		StartCoroutine(SetBg(MainOptionsPanel));
	}

	public void openStartGameOptions(){//选择各难度，或开始开始上次游戏
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptionsPanel.SetActive(true);
		StartGameOptionsPanel.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		orderList.Add(StartGameOptionsPanel);
		StartCoroutine(SetBg(StartGameOptionsPanel));
		// Picks the first active button the same way SetButtonSelect does, but does not force a
		// canvas update afterwards.
		StartCoroutine(SetVerticalButtonSelect(StartGameOptionsPanel));
	}

	public void openExtraContents(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptionsPanel.SetActive(true);
		ExtraContents.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		StartCoroutine(SetButtonSelect(ExtraContents));
		orderList.Add(ExtraContents);
		StartCoroutine(SetBg(ExtraContents));
	}

	public void openProductionTeamWindow(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptionsPanel.SetActive(true);
		ProductionTeamWindow.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		StartCoroutine(SetButtonSelect(ProductionTeamWindow));
		orderList.Add(ProductionTeamWindow);
		bg1.SetActive(false);
	}


	/// <summary>
	/// The rebind dialog is not pushed onto orderList. B_Back and BackMouse find it by its active
	/// state and close it through eIU_ControlsMenu.
	/// </summary>
	public void openRebindDialog(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.ConfirmDialogStr);
		uIAnimations.EnlargeShadingPlateScale();
		RebindDialog.SetActive(true);
		ControlsList.SetActive(false);
		StartCoroutine(SetButtonSelect(RebindDialog));
	}


	public void openCartoonsWindow(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptions.SetActive(true);
		_CartoonsWindow.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		// Reopening returns focus to the button moveScrollbar last remembered. The first active
		// button is used only when none is remembered.
		if(moveScrollbar.currentButton){
			moveScrollbar.currentButton.Select();
		}else{
			StartCoroutine(SetButtonSelect(_CartoonsWindow));
		}

		orderList.Add(_CartoonsWindow);
		bg1.SetActive(false);
		// An X scale of 0 collapses the selection frame while a gallery window is open.
		// back_options_panels sets it back to 1 when ExtraContents is on top again.
		SelectionFram.transform.localScale=new Vector3(0,1,1);



	}

	public void openCardsWindow(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptions.SetActive(true);
		_CardsWindow.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		StartCoroutine(SetButtonSelect(_CardsWindow));
		orderList.Add(_CardsWindow);
		bg1.SetActive(false);
		SelectionFram.transform.localScale=new Vector3(0,1,1);
	}


	public void openAnimationsWindow(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptions.SetActive(true);
		_AnimationsWindow.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		StartCoroutine(SetButtonSelect(_AnimationsWindow));
		orderList.Add(_AnimationsWindow);
		bg1.SetActive(false);
		SelectionFram.transform.localScale=new Vector3(0,1,1);
	}

	public void open_SoundsOptions(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptions.SetActive(true);
		soundOptions.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		SetSlider_Select(soundOptions);
		orderList.Add(soundOptions);
		StartCoroutine(SetBg(soundOptions));
	}

	public void openOptions_Controls(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptions.SetActive(true);
		ControlsPanel.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		StartCoroutine(SetButtonSelect(ControlsPanel));
		orderList.Add(ControlsPanel);
		StartCoroutine(SetBg(ControlsPanel));
	}

	public void openOptions_Gfx(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptions.SetActive(true);
		GfxPanel.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		StartCoroutine(SetButtonSelect(GfxPanel));
		orderList.Add(GfxPanel);
		StartCoroutine(SetBg(GfxPanel));
	}

	public void open_LanguageOptions(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptions.SetActive(true);
		_LanguageOptions.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		StartCoroutine(SetButtonSelect(_LanguageOptions));
		orderList.Add(_LanguageOptions);
		StartCoroutine(SetBg(_LanguageOptions));
	}

	public void open_EasyOrHard(){
		
		//如果只有story模式的话，就跳过选择难度的画面直接进简单模式
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		BuildSettings buildSettings=BuildSettingsLoader.LoadedSettings;
		// When the build hides difficulty, no panel is pushed here. The story button goes straight
		// to Open_PromptWindow, which sets difficulty 0 and then starts the game or asks for
		// confirmation.
		if(!buildSettings.showDifficultyButton){
			Open_PromptWindow(storyModeButton);
		}else{
			allOptions.SetActive(true);
			_EasyOrHard.SetActive(true);
			orderList[orderList.Count-1].SetActive(false);
			StartCoroutine(SetButtonSelect(_EasyOrHard));
			orderList.Add(_EasyOrHard);
			StartCoroutine(SetBg(_EasyOrHard));
		}
	}

	public void openChaptersWindow(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);

		uIAnimations.EnlargeShadingPlateScale();
		allOptions.SetActive(true);
		ChaptersWindow.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);

		// Focus comes from Content_MoveChapterButton's own current index instead of the first
		// child button, so the chapter last shown stays selected.
		StartCoroutine(SelectButton());


		orderList.Add(ChaptersWindow);
		Content_MoveChapterButton.SetArrow();
		uIAnimations.SetColorOnChapterUI();
		// After 0.1s, SetSelectionFramPosition2 moves the chapter selection frame back to its
		// local origin.
		Invoke("SetSelectionFramPosition2",0.1f);
		bg1.SetActive(false);
	}

	public void Open_ArchivesWindow(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		uIAnimations.EnlargeShadingPlateScale();
		allOptions.SetActive(true);
		ArchivesWindow.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		StartCoroutine(SetButtonSelect(ArchivesWindow));
		orderList.Add(ArchivesWindow);
		StartCoroutine(SetBg(ArchivesWindow));
	}

	public void open_EasyDescribeText(){
		ExplainBoard.SetActive(true);
		// The string is passed to the I18NUI component's setText rather than written to Text
		// directly.
		ExplainText.GetComponent<I18NUI>().setText("简单能轻松过关享受剧情");
	}

	public void open_HardDescribeText(){
		ExplainBoard.SetActive(true);
		ExplainText.GetComponent<I18NUI>().setText("正常适合大部分玩家");
	}
	public void Close_ExplainBoard(){
		ExplainBoard.SetActive(false);
	}

	public void open_KeyboardMousePic(){
		// These two swap which mapping picture is shown without changing orderList.
		_Joystick.SetActive(false);
		_KeyboardMousePic.SetActive(true);
	}

	public void open_JoystickPic(){
		_KeyboardMousePic.SetActive(false);
		_Joystick.SetActive(true);
	}



	//回退
	public void back_options(){
		// Requires orderList.Count ≥ 2. Unlike back_options_panels, the background is always
		// refitted to mainScreenPanel instead of to the new top.
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionCancelStr);
		orderList[orderList.Count-1].SetActive(false);
		orderList[orderList.Count-2].SetActive(true);

		// The coroutine receives the object itself, so removing the top on the next lines does not
		// change what gets focused.
		StartCoroutine(SetButtonSelect(orderList[orderList.Count-2]));

		orderList.Remove(orderList[orderList.Count-1]);
		bg1.SetActive(true);

		StartCoroutine(SetBg(mainScreenPanel));

	}

	public void back_options_panels(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionCancelStr);
		// Leaving the sound, controls or language panel saves the general config file. Because
		// ControlsPanel already matches the first test, only GfxPanel reaches the second branch,
		// which clears every selection flag on OptionsController_Graphics and saves the local
		// config file.
		if(soundOptions.activeInHierarchy||ControlsPanel.activeInHierarchy||_LanguageOptions.activeInHierarchy){
			HandleData.instance.SaveConfigDataAsFile();
		}else if(GfxPanel.activeInHierarchy||ControlsPanel.activeInHierarchy){

			optionsController_Graphics.isFullscreeSelect=false;
			optionsController_Graphics.isAntiAliasSelect=false;
			optionsController_Graphics.isToggleVsyncSelect=false;
			optionsController_Graphics.isScreenResolutionSelect=false;
			optionsController_Graphics.isShadowsSelect=false;
			optionsController_Graphics.isTextureQualitySelect=false;
			optionsController_Graphics.isXReversionSelect=false;
			optionsController_Graphics.isYReversionSelect=false;
			optionsController_Graphics.isHandleVibrationSelect=false;
			HandleData.instance.SaveLocalConfigDataAsFile();
		}
		orderList[orderList.Count-1].SetActive(false);
		orderList[orderList.Count-2].SetActive(true);
		StartCoroutine(SetButtonSelect(orderList[orderList.Count-2]));
		orderList.Remove(orderList[orderList.Count-1]);
		bg1.SetActive(true);
		StartCoroutine(SetBg(orderList[orderList.Count-1]));
		// These checks run after the pop, so they see the panel now on top. Returning to
		// StartGameOptionsPanel hides the explanation board, and returning to ExtraContents shows
		// the selection frame again.
		if(StartGameOptionsPanel.activeInHierarchy){
			Close_ExplainBoard();
		}
		if(ExtraContents.activeInHierarchy){
			SelectionFram.transform.localScale=new Vector3(1,1,1);
		}

	}

	public void back_2To3(){
		// The same pop as back_options_panels but with no saving. Used for the key reconfig and
		// joystick picture panels.
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionCancelStr);
		orderList[orderList.Count-1].SetActive(false);
		orderList[orderList.Count-2].SetActive(true);
		StartCoroutine(SetButtonSelect(orderList[orderList.Count-2]));
		orderList.Remove(orderList[orderList.Count-1]);
		bg1.SetActive(true);
		StartCoroutine(SetBg(orderList[orderList.Count-1]));

	}

	public void Open_PromptWindow(Button button){
		// The prompt is pushed like any panel. Its text and Yes action then depend on the pressed
		// button: the Quit button, a child of the Chapters object, or one of the two difficulty
		// buttons. Any other button keeps the previous text and action.
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.ConfirmDialogStr);
		uIAnimations.EnlargeShadingPlateScale();

		bg1.SetActive(false);
		_PromptWindow.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		orderList.Add(_PromptWindow);

		if(button.gameObject.name==quitStr){
			prompt_Text.GetComponent<I18NUI>().setText("是否退出游戏？");
			YesToBeExecuted=quitStr;
		}else if(button.transform.parent.name==chaptersStr){
			// A chapter counts as locked while its LockImage child is active. In that case only
			// the No button, relabelled, is offered and no Yes action is set.
			GameObject lockImageGrameobject=button.transform.Find(lockImageStr).gameObject;
			// The as-cast gives null for a button that is not a MenuButton. The value is kept for
			// YesExecute to pass to ChapterPressed.
			currentMenuButton=button as MenuButton;
			if(!lockImageGrameobject.activeSelf){
				prompt_Text.GetComponent<I18NUI>().setText("是否开始此章节？");
				YesToBeExecuted=enterChapterStr;
			}else{
				YesButton.gameObject.SetActive(false);
				NoButton.GetComponentInChildren<I18NUI>().setText("返回");
				prompt_Text.GetComponent<I18NUI>().setText("此章节没有解锁");
			}
		}else if(button.gameObject.name==challengeModeButtonStr||button.gameObject.name==storyModeButtonStr)
		{
			if(button.gameObject.name==challengeModeButtonStr){
				temp_Difficulty=1;
			}
			if(button.gameObject.name==storyModeButtonStr){
				temp_Difficulty=0;
			}
			// For example, with no current scene recorded, the story button stores difficulty 0,
			// saves, and calls newGame without asking. The prompt stays pushed but hidden. With a
			// scene recorded, the player is asked first and YesExecute runs the same steps.
			if(Data.instance.currentScene==string.Empty||Data.instance.currentScene==null){
				_PromptWindow.SetActive(false);
				ConfigData.instance.difficulty=temp_Difficulty;
				HandleData.instance.SaveConfigDataAsFile();
				newGame();
			}else{
				prompt_Text.GetComponent<I18NUI>().setText("是否开始新游戏？");
				YesToBeExecuted=newGameStr;
			}
		}
		// After 0.05s, focuses the last button found under the prompt.
		StartCoroutine(SetLastButtonSelect(_PromptWindow));
	}

	public void Close_PromptWindow(){
		// Reverses Open_PromptWindow: it restores the Yes button and reactivates the panel below.
		// The first-floor and chapter checks therefore see the panel being returned to.
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionCancelStr);
		bg1.SetActive(true);
		YesButton.gameObject.SetActive(true);
		orderList[orderList.Count-1].SetActive(false);
		orderList[orderList.Count-2].SetActive(true);
		StartCoroutine(SetButtonSelect(orderList[orderList.Count-2]));

		if(firstFloor_Buttons.activeInHierarchy){
			bg1.SetActive(true);
			bg1.transform.localPosition=new Vector3(0,0,0);
		}

		if(ChaptersWindow.activeInHierarchy){
			bg1.SetActive(false);
			// Puts back the No label that the locked-chapter prompt replaced.
			NoButton.GetComponentInChildren<I18NUI>().setText("否");
			uIAnimations.SetColorOnChapterUI();
			Invoke("SetSelectionFramPosition2",0.1f);
		}
		// The pop happens after the checks above; those checks read only which objects are active,
		// not orderList.
		orderList.Remove(orderList[orderList.Count-1]);

		if(Content_MoveChapterButton.gameObject.activeInHierarchy){
			Content_MoveChapterButton.SetArrow();
			StartCoroutine(SelectButton());
		}
		playClickSound();
	}

	public void YesExecute(){
		// The "Close_PromptWindow" case is matched as a literal string. The click sound after the
		// switch plays on every path, including when no case matches.
		switch (YesToBeExecuted) {
		case newGameStr:
			ConfigData.instance.difficulty=temp_Difficulty;
			HandleData.instance.SaveConfigDataAsFile();
			newGame();
			break;
		case quitStr:
			Quit();
			break;
		case enterChapterStr:
			Debug.Log("YesExecute-EnterChapter");
			UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
			_ChaptersController.ChapterPressed(currentMenuButton);
			break;
		case "Close_PromptWindow":
			Close_PromptWindow();
			break;
		}
		playClickSound();

	}

	private IEnumerator LoadChapterScene(MenuButton mMenuButton)
	{	
		yield return new WaitForSecondsRealtime(loadSceneDelayTime);
		_ChaptersController.ChapterPressed(mMenuButton);
	}


	private IEnumerator SelectButton()
	{
		// The 0.05s wait lets the chapter window activate before the button at
		// Content_MoveChapterButton's current index is looked up. Select runs only if a Button
		// component is found.
		yield return new WaitForSeconds(0.05f);
		Button button =Content_MoveChapterButton.buttons[Content_MoveChapterButton.currentButton].GetComponent<Button>();
		if(button){
			button.Select();
		}

	}
	//开始新游戏，让小女孩启动
	public void newGame(){//File Button action
		// Time.timeScale is set back to 1 before the load, so a changed time scale does not carry
		// into the next scene.
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		Time.timeScale=1.0f;

		// ClearTime receives the current scene before ClearData runs. The load then uses the first
		// chapter's scene name, so the build needs at least one chapter.
		CollectionData.instance.ClearTime(Data.instance.currentScene);
		Data.instance.ClearData();
		Data.instance.startGameOnMainMenu=true;
		BuildSettings buildSettings=BuildSettingsLoader.LoadedSettings;
		Const.director.loadScene(buildSettings.chapterDefinition.chapters[0].sceneName);
	}

	public void Quit(){
		UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
		Debug.Log("退出了游戏...");
		playClickSound();
		// In the Unity editor, Application.Quit does nothing.
		Application.Quit();
	}

	IEnumerator QuitGame(){
		yield return new WaitForSecondsRealtime(loadSceneDelayTime);
		Application.Quit();
	}

	public void ContinueGame(Text text){//File Button action
		// Only slot text that holds a save file name, which contains "scene", continues the game.
		// The file is read into Data, and the scene Data now names is loaded.
		if(text.text.Contains(sceneStr)){//填加判断，修改不可继续。
			UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
			uIAnimations.EnlargeShadingPlateScale();
			Data.instance.startGameOnMainMenu=true;
			HandleData.instance.ReadFileToData(text.text);
			playClickSound();
			Const.director.loadScene(Data.instance.currentScene);
			Debug.Log("继续上次的游戏...");
		}
	}

	private IEnumerator ContinueLoadScene(string sceneName)
	{	
		yield return new WaitForSecondsRealtime(loadSceneDelayTime);
		Const.director.loadScene(sceneName);
	}

	//播放按钮音乐
	public void playHoverClip(){
		EasyAudioUtility.instance.Play("Hover");
	}
	void playClickSound(){
		EasyAudioUtility.instance.Play("Click");
	}

	private IEnumerator selectDefault(){
		// After 0.3s, focuses the first main button whose own active flag is set, snaps the
		// selection frame onto it and remembers it.
		yield return new WaitForSeconds(0.3f);
		for(int i=0;i<Buttons.Length;i++){
			if(Buttons[i].gameObject.activeSelf){
				Buttons[i].Select();
				MoveToSelectedButton(Buttons[i].gameObject);
				currentButton=Buttons[i];
				break;
			}
		}
	}

	private IEnumerator SetSelectionFramPosition(){
		yield return new WaitForSeconds(0.1f);
		SelectionFram.GetComponent<RectTransform>().anchoredPosition3D=new Vector3(0,280,0);
	}

	private IEnumerator SetButtonSelect(GameObject obj){
		// The 0.05s wait lets a just-activated panel come up before its child buttons are
		// collected. The first active one is focused and remembered.
		yield return new WaitForSeconds(0.05f);
		Button[] buttons=obj.GetComponentsInChildren<Button>();
		for(int i=0;i<buttons.Length;i++){
			if(buttons[i].gameObject.activeSelf){
				buttons[i].Select();
				currentButton=buttons[i];
				break;
			}
		}
		// Forces a canvas layout pass right after the selection change.
		Canvas.ForceUpdateCanvases();
	}

	private IEnumerator SetLastButtonSelect(GameObject obj){
		yield return new WaitForSeconds(0.05f);
		Button[] buttons=obj.GetComponentsInChildren<Button>();
		for(int i=0;i<buttons.Length;i++){
			// Every pass checks the same last button, so the result is simply that button if it is
			// active. An empty panel selects nothing.
			if(buttons[buttons.Length-1].gameObject.activeSelf){
				buttons[buttons.Length-1].Select();
				currentButton=buttons[buttons.Length-1];
			}
		}
	}

	private IEnumerator SetVerticalButtonSelect(GameObject obj){
		yield return new WaitForSeconds(0.05f);
		Button[] buttons=obj.GetComponentsInChildren<Button>();
		for(int i=0;i<buttons.Length;i++){
			if(buttons[i].gameObject.activeSelf){
				buttons[i].Select();
				currentButton=buttons[i];
				break;
			}
		}
	}

	public void SetSlider_Select(GameObject obj){
		// Also used with no delay by the open methods for slider panels. currentButton is left
		// unchanged.
		Slider[] slider=obj.GetComponentsInChildren<Slider>();
		for(int i=0;i<slider.Length;i++){
			if(slider[i].gameObject.activeSelf){
				slider[i].Select();
				currentSlider=slider[i];
				break;
			}
		}
	}

	public void HandleControlChaptersMove(){
		if(ChaptersWindow.activeInHierarchy){
			// Calls the move once per frame for as long as the stick stays past ±0.7.
			if(HardInputManager.instance.getAxis(leftStickXAxis_MenuStr)>0.7f){
				Content_MoveChapterButton.ButtonMoveToNext();
			}else if(HardInputManager.instance.getAxis(leftStickXAxis_MenuStr)<-0.7f){	
				Content_MoveChapterButton.ButtonMoveToLast();
			}
		}
	}


	//hardInputManager兼容两套键盘
	public void B_Back(){//Hard
		// Escape is read directly from Unity input alongside the cancel action, so both keyboard
		// setups work.
		if(HardInputManager.instance.getKeyDown(cancelStr)||Input.GetKeyDown(KeyCode.Escape)){
			// While a video is set, cancel only steps back inside the video player.
			if(animationUIVideoPlayer.mVideoSettings!=null){
				animationUIVideoPlayer.Back();
			}else{
				if(!firstFloor_Buttons.activeInHierarchy){
					// On any layer except the first, the shading plate animation plays before
					// going back.
					uIAnimations.EnlargeShadingPlateScale();
				}

				// Checked in order: prompt, key-cover reminder, rebind dialog, then the top panel
				// by name, then by parent. For example, with soundOptions on top, its parent is
				// allOptions, so back_options_panels saves config and pops. If the top matches
				// none of these, nothing is popped.
				if(_PromptWindow.activeInHierarchy){
					Close_PromptWindow();
				}else if(CoverageReminding.activeInHierarchy){
					UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionCancelStr);
					CoverageReminding.SetActive(false);
					eIU_ControlsMenu.CloseRebindingDialog();
				}else if(RebindDialog.activeInHierarchy){
					eIU_ControlsMenu.CancelRebinding();
				}else if(orderList[orderList.Count-1].name==_ReconfigStr||orderList[orderList.Count-1].name==joystickStr){
					back_2To3();
				}else if(orderList[orderList.Count-1].transform.parent==allOptions.transform){
					back_options_panels();
				}else if(orderList[orderList.Count-1].transform.parent==allOptionsPanel.transform){
					back_options();
				}
			}

		}
	}

	public void BackMouse(){
		// Mouse version of B_Back with no key check and no video case. It plays the accept sound
		// rather than the cancel sound, and adds the picture-viewer case at the end.
		if(!firstFloor_Buttons.activeInHierarchy){
			UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionAcceptStr);
			uIAnimations.EnlargeShadingPlateScale();
		}

		if(_PromptWindow.activeInHierarchy){
			Close_PromptWindow();
		}else if(CoverageReminding.activeInHierarchy){
			UIAkEventsController.instance.PlayAudio (UIAkEventsController.instance.OptionCancelStr);
			CoverageReminding.SetActive(false);
			eIU_ControlsMenu.CloseRebindingDialog();
		}else if(RebindDialog.activeInHierarchy){
			eIU_ControlsMenu.CancelRebinding();
		}else if(orderList[orderList.Count-1].name==_ReconfigStr||orderList[orderList.Count-1].name==joystickStr){
			back_2To3();
		}else if(orderList[orderList.Count-1].transform.parent==allOptions.transform){
			back_options_panels();
		}else if(orderList[orderList.Count-1].transform.parent==allOptionsPanel.transform){
			back_options();
		}else if(orderList[orderList.Count-1].name==cartoonPicStr||orderList[orderList.Count-1].name==cardicStr){
			setImage.MoveBackImage();
		}

	}

	//选择按钮


	public void SetSelect(Button button){
		// A null button is ignored. currentSlider is cleared so that ClickBoard later restores
		// this button.
		if(button!=null){
			button.Select();
			currentButton=button;
			currentSlider=null;
		}
	}

	public void SetSliderSelect(Slider slider){

		// Has no null check, unlike SetSelect. Clearing currentButton keeps only one of the two
		// focus targets remembered.
		slider.Select();
		currentSlider=slider;
		currentButton=null;
	}

	public void CurrentSliderSelect(){
		currentSlider.Select();
	}

	public void CurrentButtonSelect(){
		currentButton.Select();
	}



	public void SetContinueButton(){
		// The continue button is shown only when Data holds a non-empty current scene.
		if(Data.instance.currentScene==string.Empty||Data.instance.currentScene==null){
			continueButton.gameObject.SetActive(false);
		}else{
			continueButton.gameObject.SetActive(true);
		}
	}

	//语言选择的东西
	public void SetLanguage(Text text){
		// The button's display text is turned into a SystemLanguage and loaded. Only the two
		// display strings below change the stored serial number, but the config is saved in every
		// case.
		SystemLanguage systemLanguageString=LanguageManager.StringToLanguage(text.text);
		LanguageManager.inst.LoadLanguage(systemLanguageString);
		I18NUI.RefreshAll();
		switch (text.text) {
		case "中文":
			ConfigData.instance.languageSerialNumber=6;
			break;
		case "English":
			ConfigData.instance.languageSerialNumber=10;
			break;
		}

		HandleData.instance.SaveConfigDataAsFile();
	}



	public void IntiLanguage(int languageSerialNumber){
		// A stored 0 means no choice yet. The build's default language is stored first, then
		// replaced by the system language if that language is in the configured list.
		if(languageSerialNumber==0){
			languageSerialNumber=(int)BuildSettingsLoader.LoadedSettings.defaultLanguage;
			ConfigData.instance.languageSerialNumber=(int)BuildSettingsLoader.LoadedSettings.defaultLanguage;
			SystemLanguage systemLanguage;
			// All Chinese variants collapse to SystemLanguage.Chinese before matching. For
			// example, a ChineseSimplified system with Chinese in the list stores
			// (int)SystemLanguage.Chinese.
			if(Application.systemLanguage==SystemLanguage.Chinese||Application.systemLanguage==SystemLanguage.ChineseTraditional||Application.systemLanguage==SystemLanguage.ChineseSimplified){
				systemLanguage=SystemLanguage.Chinese;
			}else{
				systemLanguage=Application.systemLanguage;
			}
			foreach (var item in BuildSettingsLoader.LoadedSettings.languagesDefinition.languages) {
				if(systemLanguage==item.value){
					ConfigData.instance.languageSerialNumber=(int)systemLanguage;
					break;
				}
			}
			HandleData.instance.SaveConfigDataAsFile();
		}else if(languageSerialNumber==1){
			ConfigData.instance.languageSerialNumber=10;
			HandleData.instance.SaveConfigDataAsFile();
		}

		// When useDefaultLanguage is set, this overrides every choice made above, provided the
		// default language is in the list.
		if(BuildSettingsLoader.LoadedSettings.languagesDefinition.useDefaultLanguage){
			foreach (var language in BuildSettingsLoader.LoadedSettings.languagesDefinition.languages) {
				if(BuildSettingsLoader.LoadedSettings.languagesDefinition.defaultLanguage==language.value){
					ConfigData.instance.languageSerialNumber=(int)BuildSettingsLoader.LoadedSettings.languagesDefinition.defaultLanguage;
					HandleData.instance.SaveConfigDataAsFile();
				}
			}
		}
		// The stored int is cast back to SystemLanguage here, so the serial numbers above are
		// SystemLanguage values.
		LanguageManager.inst.LoadLanguage((SystemLanguage)ConfigData.instance.languageSerialNumber);

		I18NUI.RefreshAll();

		foreach (var language in BuildSettingsLoader.LoadedSettings.languagesDefinition.languages) {
			if((int)language.value==ConfigData.instance.languageSerialNumber){
				// Puts the matching language's logo on the logo material through the
				// "_TextureSample0" shader property.
				mandyLogoMeshRenderer.material.SetTexture("_TextureSample0", language.mandyLogo);
			}
		}

		//添加语言按钮
		foreach (var language in BuildSettingsLoader.LoadedSettings.languagesDefinition.languages) {
			GameObject languageButton=(GameObject)Instantiate(languageButtonPrefab);
			// Assigning transform.parent keeps the world position, so the local position and scale
			// are reset next.
			languageButton.transform.parent=languageButtonsParent;
			languageButton.GetComponent<RectTransform>().localPosition=new Vector3(0,0,0);
			languageButton.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
			languageButton.transform.Find(displayNameStr).GetComponent<Text>().text=language.displayName;
			languageButton.GetComponent<LanguageButtonInfo>().systemLanguage=language.value;
			languageButton.GetComponent<LanguageButtonInfo>().mandyLogoTexture=language.mandyLogo;
			languageButton.name=language.displayName;



			//初始化选中语言按钮；
			if((int)language.value==ConfigData.instance.languageSerialNumber){
				// The current language's button gets a dark background. That Image is stored in
				// ChangeLanguage.currentLanguageImageBg.
				Image languaButtonBg=languageButton.transform.Find("languaButtonBg").GetComponent<Image>();
				ChangeLanguage.currentLanguageImageBg=languaButtonBg;
				languaButtonBg.color=new Color(0,0,0,0.7f);
			}
		}

	}

	public void SetSelectionFramPosition2(){
		uIAnimations.SelectionFram.transform.localPosition=new Vector3(0,0,0);
	}

	public void ShowJoystickPic(){
		if(HardInputManager.instance.currentInputDevice == HardInputManager.InputDevice.PS){
			PS4_JoystickPic.SetActive(true);
			Xbox_JoystickPic.SetActive(false);
		}else if(HardInputManager.instance.currentInputDevice == HardInputManager.InputDevice.XBox){
			PS4_JoystickPic.SetActive(false);
			Xbox_JoystickPic.SetActive(true);
		}
	}

	/// <summary>
	/// Each listed menu button's visibility is copied directly from its flag in the loaded build
	/// settings.
	/// </summary>
	public void ShowButtonsAccordingToBuildSettings(){
		BuildSettings buildSettings=BuildSettingsLoader.LoadedSettings;
		extraButton.SetActive(buildSettings.showCollectionButton);
		productionTeamButton.SetActive(buildSettings.showProductionTeamButton);
		settingButton.SetActive(buildSettings.showSettingButton);
		controlButton.SetActive(buildSettings.showMainMenuControlButton);
		quitButton.SetActive(buildSettings.showQuitButton);
		quiltyButton.SetActive(buildSettings.showQuiltyButton);
		loadButton.SetActive(buildSettings.showLoadButton);
		chapterButton.SetActive(buildSettings.showMainMenuChapterButton);
		firstPageNewGameButton.SetActive(buildSettings.showFirstPageNewGameButton);
		firstPageChapterButton.SetActive(buildSettings.showFirstPageChapterButton);
		startButton.SetActive(buildSettings.showStartButton);
		audioButtno.SetActive(buildSettings.show_AudioButton);
		videoButton.SetActive(buildSettings.showVideoButton);
		fullScreenButton.SetActive(buildSettings.showFullScreenButton);
		resolutionButton.SetActive(buildSettings.showResolutionButton);
		anti_aliasingButton.SetActive(buildSettings.showAnti_aliasingButton);
		v_syncButton.SetActive(buildSettings.showV_syncButton);
		languageButton.SetActive(buildSettings.showMainMenuLanguageButton);
	}

	public void MoveToSelectedButton(GameObject obj){
		// An iTween move with time 0 and ignoretimescale snaps the selection frame to the object's
		// world position, even when Time.timeScale is 0.
		Hashtable hash = new Hashtable();
		hash.Add("easeType", iTween.EaseType.linear );
		hash.Add("ignoretimescale",true);
		hash.Add("time", 0f);
		hash.Add("loopType", "none");
		hash.Add("position",obj.transform.position);
		iTween.MoveTo(SelectionFram, hash);
	}

	private IEnumerator  SetBg(GameObject obj){
		// Example: a VerticalLayoutGroup sized (400, 300) gives yPos = 150 + 270 = 420. Both
		// plates become 400×540 at y = ±420, line1 moves to x = 201 and line2 to x = -200. A panel
		// with no VerticalLayoutGroup hides bg1 instead.
		yield return new WaitForSeconds(0.05f);
		VerticalLayoutGroup vertical=obj.GetComponentInChildren<VerticalLayoutGroup>();
		if(vertical!=null){
			bg1.SetActive(true);
			float yPos = vertical.GetComponent<RectTransform>().sizeDelta.y/2+270;
			float xPos = vertical.GetComponent<RectTransform>().sizeDelta.x;
			bg1_Image1.GetComponent<RectTransform>().sizeDelta=new Vector2(xPos,540);
			bg1_Image2.GetComponent<RectTransform>().sizeDelta=new Vector2(xPos,540);
			bg1_Image1.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,yPos);
			bg1_Image2.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,-yPos);
			line1.GetComponent<RectTransform>().anchoredPosition=new Vector2(vertical.GetComponent<RectTransform>().sizeDelta.x/2+1,0);
			line2.GetComponent<RectTransform>().anchoredPosition=new Vector2(-vertical.GetComponent<RectTransform>().sizeDelta.x/2,0);
		}else{
			bg1.SetActive(false);
		}
	}

	public void ClickBoard(){
		// Gives focus back to the remembered button, or else the remembered slider, if it is still
		// active in the hierarchy.
		if(currentButton!=null&&currentButton.gameObject.activeInHierarchy){
			SetSelect(currentButton);
		}else if(currentSlider!=null&&currentSlider.gameObject.activeInHierarchy){
			SetSliderSelect(currentSlider);
		}
	}

	public void ResetSaveButtons(){
		// Both buttons start hidden and are shown again only when at least one dated save file is
		// found. With saving disabled the method stops here, and archiveButtons is never filled.
		continueButton.gameObject.SetActive(false);
		loadButton.gameObject.SetActive(false);
		BuildSettings buildSettings=BuildSettingsLoader.LoadedSettings;
		if(buildSettings.disableSave){
			return;
		}
		FileButtonBgsDefinition fileButtonBgsDefinition=Collections.mFileButtonBgsDefinition;
		archiveButtons=archivesVertical.GetComponentsInChildren<Button>();
		string savePath=Application.persistentDataPath;
		if(Directory.Exists(savePath)){
			DirectoryInfo directory=new DirectoryInfo(savePath);
			// Files are sorted by name ignoring case and walked from the end, so the slots fill in
			// descending name order.
			FileInfo[] files=directory.GetFiles("*",SearchOption.AllDirectories).OrderBy(f=>f.Name,StringComparer.OrdinalIgnoreCase).ToArray();
			int a=0;
			for(int i=files.Length-1;i>=0;i--){
				if(files[i].Name.StartsWith(sceneStr)){
					Debug.Log(nameStr+files[i].Name);
					string newFilePath;
					int saveNumber;
					// The undated file is re-saved under a DateStr-based name and deleted. The
					// method then calls itself and returns, so the renamed file is listed on a
					// fresh pass.
					if(files[i].Name==scenesavStr){//修改上次存档的名字
						//改名字
						newFilePath=Application.persistentDataPath+"/scene-"+HandleData.instance.DateStr()+".sav";
						HandleData.instance.ReadFileToData(Path.GetRelativePath(Application.persistentDataPath, files[i].FullName));
						HandleData.instance.sceneName=Data.instance.currentScene;
						// For FloatingCastle, the save point becomes the index in
						// CollectionData.positions that matches the resurrection X; if several
						// match, the last one wins.
						for(saveNumber=0;saveNumber<CollectionData.positions.Length;saveNumber++){
							if(Data.instance.resurrectionPosition.x==CollectionData.positions[saveNumber]&&Data.instance.currentScene =="FloatingCastle"){
								Data.instance.savePointNumber=saveNumber;
							}
						}
						HandleData.instance.scenePath=newFilePath;
						HandleData.instance.SaveDataAsFile();
						File.Delete(files[i].FullName);
						ResetSaveButtons();
						return;
					}else{
						// Example: with 5 archive buttons, a stops at 4 and fills slots 0 to 3.
						// The last button never receives a file.
						if(a>archiveButtons.Length-2){
							break;
						}
						string fileName=files[i].Name.Replace(".sav",string.Empty);
						// Example: "scene-a-b-c-d-e-f" splits into seven parts, displayed as
						// "a-b-c   d:e:f".
						string[] stringArr=fileName.Split('-');
						string newStr=stringArr[1]+"-"+stringArr[2]+"-"+stringArr[3];
						string newStr2=stringArr[4]+":"+stringArr[5]+":"+stringArr[6];

						continueButton.gameObject.SetActive(true);
						if(buildSettings.showLoadButton){
							loadButton.gameObject.SetActive(true);
						}
						// The continue button takes the first file listed, which has the highest
						// name in the sort.
						if(a==0){
							continueButton.transform.Find(fileNameStr).GetComponent<Text>().text=files[i].Name;
						}
						archiveButtons[a].transform.Find(fileNameStr).GetComponent<Text>().text=files[i].Name;
						archiveButtons[a].transform.Find(displayNameStr).GetComponent<Text>().text=newStr+"   "+newStr2;

						archiveButtons[a].transform.Find(emptyStr).GetComponent<I18NUI>().setText(" ");
						a++;
					}

				}
			}
		}
		// Each slot that names an existing file is read into Data again. Because i runs down to 0,
		// Data ends up holding slot 0's save.
		for(int i=archiveButtons.Length-2;i>=0;i--){
			string fileName=archiveButtons[i].transform.Find(fileNameStr).GetComponent<Text>().text;
			if(File.Exists(savePath+"/"+fileName)){
				//添加scence阶段
				Data.instance.ClearData();
				HandleData.instance.ReadFileToData(fileName);

				foreach (var item in buildSettings.chapterDefinition.chapters) {
					if(Data.instance.currentScene==item.sceneName){
						// The chapter display name is shown when the save's scene matches a
						// defined chapter; otherwise the label keeps its text.
						archiveButtons[i].transform.Find(sceneNameStr).GetComponent<I18NUI>().setText(item.displayName);
					}
				}

				archiveButtons[i].transform.Find(savePointNumberStr).GetComponent<Text>().text=string.Empty+Data.instance.savePointNumber;

				//修改奖杯的中断点
				CollectionData.SaveFileInfos saveFileInfos=new CollectionData.SaveFileInfos();
				saveFileInfos.path=fileName;
				saveFileInfos.currentScene=Data.instance.currentScene;
				saveFileInfos.resurrectionPosition=Data.instance.resurrectionPosition;
				CollectionData.instance.AddTo_saveFilesList(saveFileInfos);

				//修改背景
				string sceneBgName;
				// DarkCloudBoss has two backgrounds: _01 when the resurrection position is exactly
				// zero, and _02 otherwise.
				if(Data.instance.currentScene==darkCloudBossStr){
					if(Data.instance.resurrectionPosition==Vector3.zero){
						sceneBgName=darkCloudBoss_01Str;
					}else{
						sceneBgName=darkCloudBoss_02Str;
					}
				}else{
					sceneBgName=Data.instance.currentScene;
				}
				for(int j=0;j<fileButtonBgsDefinition.bgs.Count;j++){
					if(fileButtonBgsDefinition.bgs[j].sceneName==sceneBgName){
						Image sceneBgImg=archiveButtons[i].transform.Find(sceneBgStr).GetComponent<Image>();
						// A match with no sprite keeps the current sprite, but its colour is still
						// set to white.
						if(fileButtonBgsDefinition.bgs[j].sprite!=null){
							sceneBgImg.sprite=fileButtonBgsDefinition.bgs[j].sprite;
						}
						sceneBgImg.color=Color.white;
						break;
					}
				}
			}
		}

	}


}
