/*
 * Relays chapter-prefab UI events to the UIAnimations and MainMenuController found under
 * MainMenuCanvas. It also selects buttons directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuChapterPrefabAnimation : MonoBehaviour
{
    private MainMenuController mainMenuController;
    private UIAnimations uIAnimations;

    public MainMenuChapterPrefabAnimation()
    {

    }
    void Start()
    {
        // GameObject.Find only sees active objects, so MainMenuCanvas must be active when Start
        // runs.
        GameObject mGameUI = GameObject.Find("MainMenuCanvas");

        mainMenuController = mGameUI.GetComponentInChildren<MainMenuController>();
        uIAnimations = mGameUI.GetComponentInChildren<UIAnimations>();
    }

    public void SetScaleNarrow(Image mImage)
    {
        uIAnimations.SetScaleNarrow(mImage);
    }

    public void SetScaleEnlarge(Image mImage)
    {
        uIAnimations.SetScaleEnlarge(mImage);
    }

    public void MoveToSelectedButtonChapter(Image mImage)
    {
        uIAnimations.MoveToSelectedButtonChapter(mImage);
    }

    /// <summary>
    /// Selects directly without going through the controller.
    /// </summary>
    public void SetSelect(Button button)
    {
        button.Select();
    }

    /// <summary>
    /// Opens the controller's prompt window for the clicked MenuButton.
    /// </summary>
    public void Open_PromptWindows(MenuButton sender)
    {
        mainMenuController.Open_PromptWindow(sender);
    }
}
