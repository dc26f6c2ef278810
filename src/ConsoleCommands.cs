/*
 * Registers developer console commands that route to game systems. Most handlers are one-line
 * forwards to the player agent, the CollectionData singleton, PlatformSettings or static helpers,
 * so each command's real effect lives in the code it calls. InitAllCommands must run once the
 * Console exists, and Const calls it after the first scene loads. The state helpers report their
 * outcome through logState using the game flow controller's FSM.
 */
using UnityEngine.SceneManagement;
using DevConsole;
using UnityEngine;
//console commands
public class ConsoleCommands
{
	/// <summary>
	/// Each entry binds a console name to a handler. Command&lt;T&gt; and Command&lt;T1,T2&gt; take
	/// that many typed arguments. The name typed in the console must match the string here, which
	/// need not match the method name.
	/// </summary>
	public static void InitAllCommands()
	{		
		Console.AddCommand(new Command("godMode", godMode));
		Console.AddCommand(new Command("resetPlayer", resetPlayer));
		Console.AddCommand(new Command("invincibleModeOn", invincibleModeOn));
		Console.AddCommand(new Command("invincibleModeOff", invincibleModeOff));
		Console.AddCommand(new Command("clearAchievements", clearAchievements));
		Console.AddCommand(new Command("unlockLevels", unlockLevels));
		Console.AddCommand(new Command<string>("objFind", objFind));
		Console.AddCommand(new Command<string>("objEnable", objEnable));
		Console.AddCommand (new Command<int> ("lockFPS", lockFPS));
		Console.AddCommand (new Command ("unlockFPS", unlockFPS));
		Console.AddCommand (new Command<int> ("showFPS", showFPS));
		Console.AddCommand (new Command<string> ("load", load));
		Console.AddCommand (new Command ("noUI0", noUI0));
		Console.AddCommand (new Command ("noUI1", noUI1));
		Console.AddCommand (new Command ("activeTestObj", activeTestObj));
		Console.AddCommand (new Command<float>("modifyShortestClearanceTime", modifyShortestClearanceTime));
		Console.AddCommand (new Command<float>("modifyIndulgeInDreamTime", modifyIndulgeInDreamTime));
		Console.AddCommand (new Command<int, float>("onlyOneLevelUnpassed", onlyOneLevelUnpassed));
		Console.AddCommand (new Command<string, string>("onlyOneCartoonAndOneBloodLocked", onlyOneCartoonAndOneBloodLocked));
		Console.AddCommand (new Command("unlockAllAchievements", unlockAllAchievements));
		Console.AddCommand (new Command("addDieTime", addDieTime));
		Console.AddCommand (new Command<int>("addUsedLightSwordNumber", addUsedLightSwordNumber));
		Console.AddCommand (new Command<int>("UnlockOneAchievement", UnlockOneAchievement));
		Console.AddCommand (new Command<int> ("onlyOneLevelMonstersAlive", onlyOneLevelMonstersAlive));
		Console.AddCommand (new Command<int> ("onlyOneLevelMonstersDie", onlyOneLevelMonstersDie));
	}

	/// <summary>
	/// Starts the flow controller at the named state. The success flag it returns decides whether
	/// logState prints the new active state or an error.
	/// </summary>
	static void gotoState(string stateName)
	{
		var success = Const.gameFlowController.startWithState(stateName);
		logState(success);
	}

	static void gotoLastState()
	{
		var success = Const.gameFlowController.gotoLastState();
		logState(success);
	}

	static void gotoNextState()
	{
		var success = Const.gameFlowController.gotoNextState();
		logState(success);
	}

	/// <summary>
	/// Reads ActiveStateName after the change, so the green line shows whatever state the FSM is in
	/// once the transition call returns.
	/// </summary>
	static void logState(bool success)
	{
		if (success) {
			Console.Log("New State: " + Const.gameFlowController.fsm.ActiveStateName, Color.green);
		}
		else {
			Console.LogError("Failed to change state.");
		}
	}
	private static void godMode()
	{
		Const.playerGlobalVariableAgent.GodAngleOfView ();
	}

	private static void resetPlayer()
	{
		Const.playerGlobalVariableAgent.PlayerAnimator.SetTrigger("ResetPlayer");
	
	}

	private static void invincibleModeOn()
	{
		Const.playerGlobalVariableAgent.InvincibilityMode ();
	}

	private static void invincibleModeOff()
	{
		Const.playerGlobalVariableAgent.InvincibilityModeClose ();
	}

	private static void clearAchievements()
	{
		CollectionData.instance.ClearAchievements ();
	}

	private static void objFind(string path)
	{
		QueryObject.ObjFind (path);
	}

	/// <summary>
	/// Empty or null input does nothing. "0" or "false" in any letter case turns the queried object
	/// off, and any other text, such as "1" or "yes", turns it on.
	/// </summary>
	private static void objEnable(string flag = null)
	{
		if (string.IsNullOrEmpty (flag))
			return;
		
		if (flag == "0" || flag.ToLower() == "false"){
			QueryObject.ObjToggle (false);
		} else {
			QueryObject.ObjToggle (true);
		}
	}

	private static void lockFPS(int fps)
	{
		PlatformSettings.instance.forceLockFPS (fps);
	}

	private static void unlockFPS()
	{
		PlatformSettings.instance.unlockFPS ();
	}

	/// <summary>
	/// Checks only the root objects of every loaded scene, so a RuntimeInfo nested under another
	/// object is not toggled. 0 hides it, and any other number, negatives included, shows it.
	/// </summary>
	private static void showFPS(int flag)
	{
		for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; ++i) {
			UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt (i);
			foreach (GameObject go in scene.GetRootGameObjects()) {
				if (go.GetComponent<RuntimeInfo> () != null) {
					go.SetActive (flag != 0);
				}
			}
		}
	}

	/// <summary>
	/// Adds the sceneName of every chapter in the loaded build settings to CollectionData, one call
	/// per chapter.
	/// </summary>
	private static void unlockLevels ()
	{
		ChapterGroupDefinition chapGroup = BuildSettingsLoader.LoadedSettings.chapterDefinition;
		foreach (var chap in chapGroup.chapters) {
			CollectionData.instance.AddToScenes (chap.sceneName);
		}
	}

	private static void load(string checkpointName)
	{
		ReadCheckPointFile.DeveloperReadFile (checkpointName);
	}

	private static void noUI0()
	{
		SetSibling.NoUI0 ();
	}

	private static void noUI1()
	{
		SetSibling.NoUI1 ();
	}

	private static void activeTestObj()
	{
		ActiveTestObj.ActiveTestGameObject ();
	}

	/// <summary>
	/// Overwrites the recorded time directly with the given value, with no check on sign or range.
	/// </summary>
	private static void modifyShortestClearanceTime(float parTime)
	{
		CollectionData.instance.ShortestClearanceTime = parTime;
	}

	private static void modifyIndulgeInDreamTime(float parTime)
	{
		CollectionData.instance.IndulgeInDreamTime = parTime;
	}

	/// <summary>
	/// perLevelPassTime is 10 when the method is called with only an index. Both values go to
	/// CollectionData unchanged.
	/// </summary>
	private static void onlyOneLevelUnpassed(int parDex, float perLevelPassTime = 10f)
	{
		CollectionData.instance.onlyOneLevelUnpassed (parDex, perLevelPassTime);
	}

	/// <summary>
	/// Both titles are passed through unchanged, and the defaults apply only when this method is
	/// called without them.
	/// </summary>
	private static void onlyOneCartoonAndOneBloodLocked(string parCartoonTitle = "02.", string parBloodTitle = "01.")
	{
		CollectionData.instance.onlyOneCartoonAndOneBloodLocked (parCartoonTitle, parBloodTitle);
	}

	private static void unlockAllAchievements()
	{
		CollectionData.instance.UnlockAllAchievements ();
	}

	private static void addDieTime()
	{
		CollectionData.instance.IncreaseNumberOfDeaths ();
	}

	private static void addUsedLightSwordNumber(int parNumber)
	{
		CollectionData.instance.AddUsedLightSwordNumber (parNumber);
	}

	private static void UnlockOneAchievement(int parNumber)
	{
		CollectionData.instance.UnlockOneAchievement (parNumber);
	}

	private static void onlyOneLevelMonstersAlive(int parNumber)
	{
		CollectionData.instance.onlyOneLevelMonstersAlive (parNumber);
	}

	private static void onlyOneLevelMonstersDie(int parNumber)
	{
		CollectionData.instance.onlyOneLevelMonstersDie (parNumber);
	}
}
