/*
 * Steam startup helpers. Awake quits the player when SteamManager reports Steam as not initialized
 * and otherwise logs the user's persona name, and Start then initialises controller input. A
 * static method removes steam_appid.txt when not running in the editor.
 */
using UnityEngine;
using System.IO;
using System;

public class SteamScript : MonoBehaviour {

	public static void DeleteSteamAppID()
	{
		//Editor中运行表示正在调试开发，不删除
		if (Application.isEditor) return;

		// The relative path resolves against the process working directory.
		if(File.Exists("steam_appid.txt"))
		{
			try
			{
				File.Delete("steam_appid.txt");
			}
			catch(Exception e)
			{
				Debug.Log(e.Message);
			}
			
			// The file is checked again after the catch, so any failed delete ends in quitting
			// rather than carrying on.
			if( File.Exists("steam_appid.txt"))
			{
				Debug.LogError("Cannot delete steam_appid.txt. Quitting...");
				Application.Quit();
			}
		}
	}
	// Awake
	void Awake ()
	{
		if (SteamManager.Initialized)
		{
			string name = Steamworks.SteamFriends.GetPersonaName ();
			Debug.Log ("GetPersonaName=" + name);
		}
		else
		{
			Debug.Log ("Steam not initialized. Quiting...");
			Application.Quit();
		}
	}

	// Start
	void Start()
	{
		if(SteamManager.Initialized)
		{
			Steamworks.SteamController.Init();
		}
	}
}
