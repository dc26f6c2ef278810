/*
 * Counts idle time from the input manager's noInput flag and uses durations from the loaded build
 * settings. On the main menu it plays an attract video; in a listed chapter scene it returns to
 * the main menu. Start builds the list of eligible scenes from chapters that are not hidden, plus
 * two fixed names. Any input resets the timer and hides the video, and if the video was showing it
 * also reloads the main menu.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Video;

using UnityEngine.SceneManagement;

using Rewired;

public class IdleTimer : MonoBehaviour
{
    public GameObject playVideoObj;
    public GameObject playVideoObjPC;

    private float idleTimer;

    private BuildSettings mLoadedSettings;

    public GameObject[] objs;

    string mainMenuSceneName = "SkyWalkerMainMenu";

    List<string> sceneNames = new List<string>();

    void Update()
    {
        PlayVideo();
    }

    void Start()
    {
        // The PC video object always replaces whatever was assigned to playVideoObj in the
        // inspector.
        playVideoObj = playVideoObjPC;

        mLoadedSettings = BuildSettingsLoader.LoadedSettings;

        for (int i = 0; i < mLoadedSettings.chapterDefinition.chapters.Length; i++)
        {
            if (!sceneNames.Contains(mLoadedSettings.chapterDefinition.chapters[i].sceneName)
                && !mLoadedSettings.chapterDefinition.chapters[i].hidden)
            {
                sceneNames.Add(mLoadedSettings.chapterDefinition.chapters[i].sceneName);
            }
        }
        // These two scenes are always eligible, whether or not a chapter lists them.
        sceneNames.Add("FloatingCastle");
        sceneNames.Add("StarSeaPhantom");
    }

    public void PlayVideo()
    {
        if (!HardInputManager.instance.noInput)
        {
            if (playVideoObj.activeSelf)
            {
                Const.director.loadScene(mainMenuSceneName);
            }

            idleTimer = 0;
            playVideoObj.SetActive(false);
        }
        else
        {
            // Counting stops once the return threshold is reached, when the settings turn the
            // feature off, or while the video is showing.
            if (idleTimer >= mLoadedSettings.noInputDuration
                || !mLoadedSettings.noInputPlayVideo
                || playVideoObj.activeSelf)
            {
                return;
            }

            // Only listed chapter scenes and the main menu are timed; in any other scene the timer
            // stays where it is.
            if (!sceneNames.Contains(SceneManager.GetActiveScene().name))
            {
                if (SceneManager.GetActiveScene().name != mainMenuSceneName)
                {
                    return;
                }
            }

            idleTimer += Time.deltaTime;
            // For example, with a video delay of 30 and a return delay of 120, the menu shows the
            // video after 30 idle seconds, while a chapter scene returns to the menu after 120.
            if (idleTimer >= mLoadedSettings.mainMenuVideoDuration) //播放视频
            {
                if (SceneManager.GetActiveScene().name == mainMenuSceneName)
                {
                    Debug.Log("播放视频...");
                    playVideoObj.SetActive(true);

                    // Every root object of the menu scene except SoundBank is hidden. The next
                    // input restores the menu by reloading the scene.
                    objs = SceneManager.GetActiveScene().GetRootGameObjects();
                    for (int a = 0; a < objs.Length; a++)
                    {
                        if (!objs[a].name.Equals("SoundBank"))
                        {
                            objs[a].SetActive(false);
                        }
                    }
                }

            }

            if (idleTimer >= mLoadedSettings.noInputDuration)
            {
                if (SceneManager.GetActiveScene().name != mainMenuSceneName)
                {
                    Debug.Log("返回主菜单...");

                    // Time is saved, and timeScale is set back to 1 before loading, so a paused
                    // game does not carry a zero time scale into the menu.
                    CollectionData.instance.SaveTime(false);

                    idleTimer = 0;
                    Time.timeScale = 1;
                    Const.director.loadScene(mainMenuSceneName);
                }
            }
        }
    }
}
