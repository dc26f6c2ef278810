/*
 * Menu controller reached through the static instance. Awake registers it and scans
 * persistentDataPath for save files. Its public methods start, continue or restart games, change
 * scenes, difficulty and language, and the scene-changing ones finish with ClosePauseMenu, which
 * sets timeScale back to 1. Update copies controller and keyboard input each frame into static
 * flags that other menu scripts poll. The action delegate collects callbacks that hint-opening
 * buttons append.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Set only while still null, so the first MenuManager to initialise stays registered and later
    /// ones do not replace it.
    /// </summary>
    public static MenuManager instance;

	public UnityAction<BaseEventData> mClickActions;

    // MenuManager的事件回调
    public UnityAction action;

    Animator anim;

    [HideInInspector]
    public MenuButton mMenuButton;
    [HideInInspector]
    public ChapterMenuController mChapterMenuController;

    MeshRenderer mandyLogoMeshRenderer;
    GameObject PS4_JoystickPic;
    GameObject Xbox_JoystickPic;
    public CreateButtons createButtons;
    public static Button currentButton;
    public static Slider currentSlider;
    public GameObject productionTeamUI;
    GameObject parentObj;

    /// <summary>
    /// Refreshed every Update so that scripts such as PSOrXBoxJoystickPic can read the device
    /// without querying HardInputManager.
    /// </summary>
    public static HardInputManager.InputDevice currentInputDevice;
	public float leftStickX;
	public float leftStickY;

    public static bool canMoveUp;
    public static bool canMoveDown;
    public static bool canMoveRight;
    public static bool canMoveLeft;
    public static bool canCancel;
    public static bool canSubmit;

	string sceneStr = "scene";
	string nameStr = "Name:";
	string scenesavStr = "scene.sav";
	
	[HideInInspector]
	public List<string> saveFilesNames = new List<string>();
	public List<FileInfo> saveFiles = new List<FileInfo>();

    string menuStr = "Menu";

    string skyWalkerMainMenuStr = "SkyWalkerMainMenu";
    string teachingSceneName = "TrainingHall";

// #############################################################################
// 摇控器按钮
//############################################################################
	string leftStickXAxis_MenuStr = "LeftStickXAxis_Menu";

	string leftStickYAxis_MenuStr = "LeftStickYAxis_Menu";

	public float limitValueX = 0.7f;
	public float limitValueY = 0.9f;

	string cancelStr = "Cancel";

	string submitStr = "Submit";

    void Awake()
    {
        // SetActive(false) does not stop this Awake, so registration and the save scan still run
        // when the new pause menu is off.
        if(!GameUI.instance.useNewPauseMenu){
            gameObject.SetActive(false);
        }
        InitMenuManager();

        // 获得persistentDataPath底下所有的存档文件名
        GetSavemFiles();
    }

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    public void InitMenuManager()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Clears the stored time for Data's current scene before Data itself is cleared, because
    /// ClearData would discard that scene name.
    /// </summary>
    public void newGame()
    {
        Time.timeScale = 1;
        CollectionData.instance.ClearTime(Data.instance.currentScene);
        Data.instance.ClearData();
        // 在主菜单里新游戏启动黑场过场动画
        Data.instance.startGameOnMainMenu = true;
        Const.director.loadScene("Prologue");
    }

    // 继续上次游戏
    public void ContinueGame(string mPath)
    {
        // A path without "scene" loads nothing, but the pause menu is still closed.
        if (mPath.Contains("scene"))
        {
            UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
            ButtonsParentClass.EffectiveClickEffect();
            // 在主菜单里选中存档启动黑场过场动画
            Data.instance.startGameOnMainMenu = true;
            // The file is read into Data first because the scene to load is taken from
            // Data.instance.currentScene.
            HandleData.instance.ReadFileToData(mPath);
            Const.director.loadScene(Data.instance.currentScene);
            Debug.Log("继续上次的游戏...");
        }
        ClosePauseMenu();
    }

    public void ChangeDifficultyEasy(BaseEventData arg0) {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        ButtonsParentClass.EffectiveClickEffect();
        // Difficulty 0 is set here and 1 in ChangeDifficultyHard, and each is written to the
        // config file at once.
        ConfigData.instance.difficulty = 0;
        HandleData.instance.SaveConfigDataAsFile();
        Debug.Log("难度设置为简单...");
    }

    public void ChangeDifficultyHard(BaseEventData arg0) {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        ButtonsParentClass.EffectiveClickEffect();
        ConfigData.instance.difficulty = 1;
        HandleData.instance.SaveConfigDataAsFile();
        Debug.Log("难度设置为一般...");
    }

    /// <summary>
    /// 进入某章节
    /// </summary>
    public void EnterChapter()
    {
        mChapterMenuController.ChapterPressed(mMenuButton);
        ClosePauseMenu();
    }

    /// <summary>
    /// 初始化语言
    /// </summary>
    /// <param name="languageSerialNumber">语言索引</param>
    public void IntiLanguage(int languageSerialNumber){

        GameObject mandyLogoObj = GameObject.Find("-----------房间-----------------/LOGO不可思议之梦蝶");
        // When the logo object is absent the renderer is null and the texture swap below is
        // skipped.
        mandyLogoMeshRenderer = mandyLogoObj != null ? mandyLogoObj.GetComponent<MeshRenderer>() : null;
        // 在初始化游戏后，使用系统语言
        if(languageSerialNumber == 0) {
            switch(Application.systemLanguage) {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    languageSerialNumber = (int)SystemLanguage.Chinese;
                    ConfigData.instance.languageSerialNumber = (int)SystemLanguage.Chinese;
                    break;
                case SystemLanguage.Japanese:
                    languageSerialNumber = (int)SystemLanguage.Japanese;
                    ConfigData.instance.languageSerialNumber = (int)SystemLanguage.Japanese;
                    break;
                default:
                    languageSerialNumber = (int)BuildSettingsLoader.LoadedSettings.defaultLanguage;
                    ConfigData.instance.languageSerialNumber =(int)BuildSettingsLoader.LoadedSettings.defaultLanguage;
                    break;
            }
            HandleData.instance.SaveConfigDataAsFile();
        }else if(languageSerialNumber == 1){		// 选择English那项
            languageSerialNumber = (int)SystemLanguage.English;
            ConfigData.instance.languageSerialNumber = (int)SystemLanguage.English;
            HandleData.instance.SaveConfigDataAsFile();
        }
        // Loads from ConfigData rather than from the argument, so the stored value decides the
        // language.
        LanguageManager.inst.LoadLanguage((SystemLanguage)ConfigData.instance.languageSerialNumber);
        I18NUI.RefreshAll();

        // Every language entry whose value matches sets the logo texture, so the last match wins.
        foreach(var mLanguageInfos in BuildSettingsLoader.LoadedSettings.languagesDefinition.languages) {
            if((int)mLanguageInfos.value == ConfigData.instance.languageSerialNumber && mandyLogoMeshRenderer != null){
                mandyLogoMeshRenderer.material.SetTexture("_TextureSample0",mLanguageInfos.mandyLogo);
            }
        }
    }

    /// <summary>
    /// 获得存档文件信息
    /// </summary>
    public void GetSavemFiles() {
        BuildSettings myBuildSettings = BuildSettingsLoader.LoadedSettings;
        if (myBuildSettings.disableSave) {
            // 不允许存档：直接返回
            return;
        }
        saveFilesNames.Clear();
        saveFiles.Clear();
        string savePath = Application.persistentDataPath;
        if(Directory.Exists(savePath)){
            DirectoryInfo mDirectoryInfo = new DirectoryInfo(savePath);
			// Sorted ascending by name, ordinal and case-insensitive, then walked from the end, so
			// the lists come out in descending name order. For example "scene-B" is listed before
			// "scene-A".
			FileInfo[] files_0 = mDirectoryInfo.GetFiles("*", SearchOption.AllDirectories).OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToArray();		// 存档文件
			for(int j = files_0.Length - 1; j >= 0; j--) {
				if(files_0[j].Name.StartsWith(sceneStr)) {
					saveFilesNames.Add(files_0[j].Name);
					saveFiles.Add(files_0[j]);
					Debug.Log(nameStr + files_0[j].Name);
                    // A file named exactly scene.sav is read, saved again under a
                    // scene-<DateStr>.sav path, and deleted. The scan then restarts, and because
                    // both lists are cleared at the top, the return leaves only the restarted
                    // scan's results.
                    if(files_0[j].Name == scenesavStr){
                        string mscenePath = Application.persistentDataPath + "/scene-" + HandleData.instance.DateStr() + ".sav";
                        HandleData.instance.ReadFileToData(Path.GetRelativePath(Application.persistentDataPath, files_0[j].FullName));
                        HandleData.instance.sceneName = Data.instance.currentScene;
                        HandleData.instance.scenePath = mscenePath;
                        HandleData.instance.SaveDataAsFile();
                        File.Delete(files_0[j].FullName);
                        GetSavemFiles();
                        return;
                    }
				}
			}
        }
    }

	/// <summary>
	/// 显示手柄映射图片
	/// </summary>
	public void ShowJoystickPic(){
		// Returns immediately while either picture field is null.
		if(PS4_JoystickPic == null || Xbox_JoystickPic == null){
			return;
		}
		if(HardInputManager.instance.currentInputDevice == HardInputManager.InputDevice.PS){
			PS4_JoystickPic.SetActive(true);
			Xbox_JoystickPic.SetActive(false);
		}else if(HardInputManager.instance.currentInputDevice == HardInputManager.InputDevice.XBox){
			PS4_JoystickPic.SetActive(false);
			Xbox_JoystickPic.SetActive(true);
		}
	}

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void Quit()
    {
        Application.Quit();
        Debug.Log("退出了游戏...");
    }

    public void openProductionTeamWindow() {
        createButtons.GetComponent<CreateButtons>().DestroyButtons();
        productionTeamUI.SetActive(true);
    }

    public void closeProductionTeamWindow() {
        createButtons.gameObject.SetActive(true);
        productionTeamUI.SetActive(false);
    }

    /// <summary>
    /// Always sets timeScale back to 1, but hides the parent only when the parent is named "Menu".
    /// </summary>
    public void ClosePauseMenu()
    {
        Time.timeScale = 1;
        parentObj = transform.parent.gameObject;
        if(parentObj.name == menuStr)
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 继续游戏
    /// </summary>
    public void PauseMenuContinue(){
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        ClosePauseMenu();
    }

    /// <summary>
    /// 读取上次存档
    /// </summary>
    public void GameFromLastArchive()
    {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionAcceptStr);
        // 防止因存档导致时间失效
        CollectionData.instance.SaveTime(false);
        // When Data has no current scene, the active scene is reloaded instead.
        if(!string.IsNullOrEmpty(Data.instance.currentScene)){
            Const.director.loadScene(Data.instance.currentScene);
        }else{
            Const.director.loadScene(SceneManager.GetActiveScene().name);
        }
        ClosePauseMenu();
    }

    /// <summary>
    /// 重开本关
    /// </summary>
    public void Restart() {
        // Clears the active scene's stored time and the whole Data before reloading that scene.
        CollectionData.instance.ClearTime(SceneManager.GetActiveScene().name);
        Data.instance.ClearData();
        Const.director.loadScene(SceneManager.GetActiveScene().name);
        ClosePauseMenu();
    }

    /// <summary>
    /// 返回主菜单
    /// </summary>
    public void EnterMainMenu()
    {
        // 防止因存档导致时间失效
        CollectionData.instance.SaveTime(false);
        Const.director.loadScene(skyWalkerMainMenuStr);
        ClosePauseMenu();
    }

    /// <summary>
    /// 进入教学关卡
    /// </summary>
    public void EnterTeachingLevel() {
        Const.director.loadScene(teachingSceneName);
        ClosePauseMenu();
    }

    /// <summary>
    /// The flags are recomputed every frame, so the move flags hold only while the stick is past
    /// the limit, and cancel and submit hold only on the frame the key goes down. Example: x = 0.75
    /// sets canMoveRight (limit 0.7), while y = 0.85 leaves canMoveUp false (limit 0.9).
    /// </summary>
    void Update()
    {
        currentInputDevice = HardInputManager.instance.currentInputDevice;
		leftStickX = HardInputManager.instance.getAxis(leftStickXAxis_MenuStr);
		leftStickY = HardInputManager.instance.getAxis(leftStickYAxis_MenuStr);
        
        // 右方向键
        if(leftStickX >= limitValueX){
            canMoveRight = true;
        }else{
            canMoveRight = false;
        }
        // 左方向键
        if(leftStickX <= -limitValueX){
            canMoveLeft = true;
        }else{
            canMoveLeft = false;
        }
        //上方向键
        if(leftStickY >= limitValueY){
            canMoveUp = true;
        }else{
            canMoveUp = false;
        }
        // 下方向键
        if(leftStickY <= -limitValueY){
            canMoveDown = true;
        }else{
            canMoveDown = false;
        }
        // 取消
        if(HardInputManager.instance.getKeyDown(cancelStr) || Input.GetKeyDown(KeyCode.Escape)){
            canCancel = true;
        }else{
            canCancel = false;
        }
        // 确定键
        if(HardInputManager.instance.getKeyDown(submitStr) || Input.GetKeyDown(KeyCode.Return)){
            canSubmit = true;
        }else{
            canSubmit = false;
        }

        // productionTeamUI must be assigned, because it is read on every frame. A cancel press
        // closes the production team window only while it is visible.
        if(canCancel && productionTeamUI.activeInHierarchy){
            closeProductionTeamWindow();
        }
	}
}
