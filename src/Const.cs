/*
 * Holds game-wide static state and boots the runtime. Before the first scene loads, it names the
 * window, reads command-line flags, creates the persistent ConstHelper and prefabs, and hooks
 * scene loading. After that load, it registers console commands. Other code reaches the flow
 * controller, player agent, scene director and pools through these statics, which are null until
 * set. The player input and time helpers call into playerGlobalVariableAgent and helper, so those
 * must be set first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Sprites;
using AK.Wwise;
using System.Runtime.InteropServices;
using System;
using ScriptableObjectArchitecture;

public class Const {
	/// <summary>
	/// Bit flags set from the command line. JournalMode is the Debug and KioskMode bits together
	/// (value 5), so hasRuntimeFlags(JournalMode) needs both bits.
	/// </summary>
	public enum RuntimeFlags {
		None		= 0,
		Debug		= 1 << 0,
		ShowFPS	= 1 << 1,
		KioskMode	= 1 << 2,
		JournalMode = 1 << 2 | 1 << 0
	}
	public static ConstHelper helper;
	public static SceneDirector director;
	private static GameFlowController	_gameFlowController;
	public static GameFlowController	gameFlowController {
		get {
			return _gameFlowController;
		}
		set {
			_gameFlowController = value;
		}
	}
	public static GameObject			player { get; set; }
	public static PlayerGlobalVariableAgent	playerGlobalVariableAgent{ get; set; }
	public static GameObject			savePointMemory { get; private set; }

	public static RuntimeFlags			runtimeFlags;

	public static float					Epsilon = 0.0001f;


	private delegate bool 				EnumWindowsCallBack(IntPtr hwnd, IntPtr lParam);
	private static IntPtr 				myWindowHandle;
	[DllImport("user32", EntryPoint = "SetWindowTextW", CharSet = CharSet.Unicode)]
	private static extern bool SetWindowTextW(IntPtr hwnd, string title);
	[DllImport ("user32", EntryPoint = "EnumWindows")]
	private static extern int EnumWindows (EnumWindowsCallBack lpEnumFunc, IntPtr lParam);
	[DllImport ("user32", EntryPoint = "GetWindowThreadProcessId")]
	private static extern uint GetWindowThreadProcessId (IntPtr hWnd, ref IntPtr lpdwProcessId);

	/// <summary>
	/// The order matters: flags must be parsed before the dev console check reads the Debug bit,
	/// and the sceneLoaded hook is added last.
	/// </summary>
	[ RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.BeforeSceneLoad ) ]
	static void OnBeforeSceneLoadRuntimeMethod() {

		Debug.Log ("Before scene loaded");

		ChangeWindowTitle ();

		InitWithCommandLineArgs();

		GameObject go = new GameObject ("Const");
		helper = go.AddComponent<ConstHelper> ();

		SystemConfig.Init ();

		bool enableDevConsole = true;
		// Outside the editor, the console is created only when launched with -debug, or with
		// -journalmode, which includes the Debug bit.
		if (!Application.isEditor && !hasRuntimeFlags(RuntimeFlags.Debug)) {
			enableDevConsole = false;
		}

		if (enableDevConsole) {
			UnityEngine.Object.DontDestroyOnLoad ((GameObject)GameObject.Instantiate (Resources.Load ("DevConsole")));
		}

		UnityEngine.Object.DontDestroyOnLoad ((GameObject)GameObject.Instantiate (Resources.Load ("RecordingHelper")));

		UnityEngine.Object.DontDestroyOnLoad ((GameObject)GameObject.Instantiate (Resources.Load ("InteractiveMusic")));

		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	[RuntimeInitializeOnLoadMethod( RuntimeInitializeLoadType.AfterSceneLoad)]
	static void OnAfterSceneLoadRuntimeMethod() {
		Debug.Log ("After scene loaded");
		ConsoleCommands.InitAllCommands ();
	}

	[RuntimeInitializeOnLoadMethod]
	static void OnRuntimeMethodLoad()
	{
		Debug.Log ("RuntimeMethodLoad: After scene loaded");
	}

	/// <summary>
	/// Each argument starting with "-" is compared, without the dash and ignoring case, to every
	/// flag name. For example, "-KioskMode" sets bit 4, "-none" sets mask 0 and so changes nothing,
	/// and unknown flags are skipped.
	/// </summary>
	private static void InitWithCommandLineArgs()
	{
		string[] args = System.Environment.GetCommandLineArgs();

		string[] flagNames = Enum.GetNames (typeof(RuntimeFlags));

		for (int i=0; i<args.Length; ++i) {
			Debug.Log("ARG "+i+": "+args[i]);
			if (!args [i].StartsWith ("-"))
				continue;

			for (int j=0; j<flagNames.Length; ++j) {
				if (args [i].Substring (1).ToLower () == flagNames [j].ToLower ()) {
					setRuntimeFlags ((RuntimeFlags)Enum.Parse (typeof(RuntimeFlags), flagNames [j]), true);
				}
			}
		}
	}
		
	/// <summary>
	/// True only when every bit of flags is set. With None it is always true, since any value AND 0
	/// equals 0.
	/// </summary>
	public static bool hasRuntimeFlags(RuntimeFlags flags)
	{
		return (runtimeFlags & flags) == flags;
	}

	/// <summary>
	/// Clears the mask bits, then sets them again if flag is true, so other bits are kept. Starting
	/// from ShowFPS (2), setting Debug gives 3, and clearing ShowFPS then gives 1.
	/// </summary>
	public static void setRuntimeFlags(RuntimeFlags mask, bool flag)
	{
		runtimeFlags = runtimeFlags & ~mask;
		if (flag) {
			runtimeFlags = runtimeFlags | mask;
		}
	}

	/// <summary>
	/// Runs for every loaded scene and requests the Director scene additively whenever it is not
	/// already loaded, so level scenes get it alongside.
	/// </summary>
	public static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		Debug.Log ("OnSceneLoaded " + scene.name);
		Scene directorScene = SceneManager.GetSceneByName ("Director");
		if (!directorScene.isLoaded) {
			SceneManager.LoadScene ("Director", LoadSceneMode.Additive);
		}

		// cache SavePointMemory object
		{
			GameObject savePointMemoryObj = null;
			GameObject[] rootObjSavePointMemorys = scene.GetRootGameObjects ();
			foreach (var obj in rootObjSavePointMemorys) {
				if (obj.name == "SavePointMemory") {
					savePointMemoryObj = obj;
					break;
				}
			}

			// A scene with no root object named SavePointMemory keeps the one cached from an
			// earlier scene.
			if (savePointMemoryObj != null) {
				savePointMemory = savePointMemoryObj;
			}

			// hide hint on stage loaded
			if (GameUI.initializeGameObject () != null) {
				GameUI.instance.hideHint (helper);
			}
		}
	}

	public static string getNextSceneName(string strCurSceneName)
	{
		return director.getNextSceneName (strCurSceneName);
	}

	public static void loadNextScene(string strCurSceneName)
	{
		director.loadNextScene (strCurSceneName);
	}

	public static void loadScene(string strSceneName)
	{
		director.loadScene (strSceneName);
	}

	/// <summary>
	/// Prefabs with an FPUniversalDespawner share the pool given by its TargetPoolID. Others get a
	/// pool keyed by their own instance ID.
	/// </summary>
	public static FastPool getPool(GameObject prefab)
	{
		int id = 0;

		FPUniversalDespawner despawner = prefab.GetComponent<FPUniversalDespawner> ();
		if (despawner != null) {
			id = despawner.TargetPoolID;
		} else {
			id = prefab.GetInstanceID ();
		}
		return FastPoolManager.GetPool (id, prefab, true);
	}

	public static void PlayerDisableControl()
	{
		playerGlobalVariableAgent.SetDisableControl (true);
	}

	public static void PlayerEnableControl()
	{
		playerGlobalVariableAgent.SetDisableControl (false);
	}

	/// <summary>
	/// The health FSM object is switched off only while rCanBeHit is false. PlayerEnableInput later
	/// resets rCanBeHit and reactivates that object in either case.
	/// </summary>
	public static void PlayerDisableInput()
	{
		if (!PlayerConst.rCanBeHit) {
			playerGlobalVariableAgent.PlayerHealthFSM.gameObject.SetActive (false);
		} else {
			Debug.Log ("正在觉醒中");
		}
		playerGlobalVariableAgent.SetDisableInput (true);
		playerGlobalVariableAgent.setGroundIKEnable (false);
		GameUI.instance.hintDisabled = true;
		playerGlobalVariableAgent.GroundFBBIKUpdate (0);

	}

	public static void PlayerEnableInput()
	{
		PlayerConst.rCanBeHit = false;
		playerGlobalVariableAgent.PlayerHealthFSM.gameObject.SetActive (true);
		playerGlobalVariableAgent.SetDisableInput (false);
		playerGlobalVariableAgent.setGroundIKEnable (true);
		GameUI.instance.hintDisabled = false;
		playerGlobalVariableAgent.GroundFBBIKUpdate (0);
		PlayerConst.rInteracting = false;
	}

	public static bool GetPlayerDisableControl()
	{
		return playerGlobalVariableAgent.GetDisableControl ();
	}

	public static bool GetPlayerDisableInput()
	{
		return  playerGlobalVariableAgent.GetDisableInput ();
	}

	public static void GamePause ()
	{
		Time.timeScale = 0;
	}

	public static void GameResume ()
	{
		Time.timeScale = 1;
	}

	public static bool ScaleTimeHit()
	{
		helper.ScaleTimeHit ();
		return true;
	}

	/// <summary>
	/// lParam carries this process's ID. Returning false stops EnumWindows at the first window
	/// owned by this process, and its handle is kept for the title change.
	/// </summary>
	private static bool EnumWindCallback(IntPtr hwnd, IntPtr lParam)
	{
		IntPtr id = IntPtr.Zero;
		GetWindowThreadProcessId(hwnd, ref id);
		if (id == lParam) {
			myWindowHandle = hwnd;
			return false;
		}

		return true;
	}

	/// <summary>
	/// If no window of this process is found, myWindowHandle keeps its previous value, which is
	/// zero at first.
	/// </summary>
	public static void ChangeWindowTitle()
	{
		string titleStr = "不可思议之梦蝶";

		IntPtr pid = (IntPtr)System.Diagnostics.Process.GetCurrentProcess().Id;
		EnumWindows(EnumWindCallback, pid);
		SetWindowTextW (myWindowHandle, titleStr);
	}

}
