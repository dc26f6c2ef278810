/*
 * Handles audio event callbacks for the two credits backgrounds, which Start publishes through
 * static fields. When the event ends and the first background is active, its window is closed.
 * Under the old pause menu this happens through the main menu's options screen, or by loading the
 * main menu from the epilogue scene; under the new pause menu it happens through MenuManager. If
 * only the second background is active, the video player's credits are closed instead. Music grid
 * beats switch whichever backgrounds are active, and markers only log their label.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class JudgeProductionTeamWindow : MonoBehaviour
{
    public CreditsBgController bgController_1;
    public CreditsBgController bgController_2;
    public static CreditsBgController mBgController_1;
    public static CreditsBgController mBgController_2;

    public AnimationUIVideoPlayer animationUIVideoPlayer;

    public string skyWalkerMainMenuStr = "SkyWalkerMainMenu";
    public string epilogueStr = "Epilogue";

    void Start()
    {
        mBgController_1 = bgController_1;
        mBgController_2 = bgController_2;
    }

    void Update()
    {

    }

    /// <summary>
    /// Start must set the static references before any callback arrives. Only the end, marker and
    /// music grid types are handled; all other types are ignored.
    /// </summary>
    public void AkEventCallbackHandler(AkEventCallbackMsg msg)
    {
        AkCallbackType akCallbackType = msg.type;

        switch (akCallbackType)
        {
            case AkCallbackType.AK_EndOfEvent:
                // The first background takes priority; the second is checked only when the first
                // is inactive.
                if (mBgController_1.gameObject.activeInHierarchy)
                {
                    if (!GameUI.instance.useNewPauseMenu)
                    {
                        Scene scene = SceneManager.GetActiveScene();
                        if (scene.name == skyWalkerMainMenuStr)
                        {
                            MainMenuController mainMenuController = FindObjectOfType<MainMenuController>();
                            mainMenuController.back_options();
                        }
                        else if (SceneManager.GetActiveScene().name == epilogueStr)
                        {
                            Const.director.loadScene(skyWalkerMainMenuStr);
                        }
                    }
                    else
                    {
                        MenuManager.instance.closeProductionTeamWindow();
                    }
                }
                else if (mBgController_2.gameObject.activeInHierarchy)
                {
                    animationUIVideoPlayer.canBackTrue();
                }
                Debug.Log("AkCallbackType 事件结束");
                break;
            case AkCallbackType.AK_Marker:
                var e = msg.info as AkMarkerCallbackInfo;
                Debug.Log("AkCallbackType wav标记（字幕） " + e.strLabel);
                break;
            // Unlike the end case, these checks are independent, so both backgrounds can switch on
            // the same beat.
            case AkCallbackType.AK_MusicSyncGrid:
                if (mBgController_1.gameObject.activeInHierarchy)
                {
                    mBgController_1.SwitchBg();
                }
                if (mBgController_2.gameObject.activeInHierarchy)
                {
                    mBgController_2.SwitchBg();
                }
                Debug.Log("AkCallbackType 音乐网格");
                break;
        }
    }
}
