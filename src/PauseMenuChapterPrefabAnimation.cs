/*
 * Lets chapter prefab instances in the pause menu reach scene scripts. Awake finds the GameUI
 * object once, and each public method forwards to its PauseMenuUIAnimation or PauseMenuController.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 负责挂载暂停菜单里的章节移动的预制体被挂载的脚本，实现预制体的动画
/// </summary>
public class PauseMenuChapterPrefabAnimation : MonoBehaviour {

    private PauseMenuUIAnimation pauseMenuUIAnimation;//负责游戏界面各种UI动画效果播放的脚本
    private PauseMenuController pauseMenuController;

	void Awake () 
    {
        // GameObject.Find returns null when no active object named GameUI exists, and the next
        // line would then throw.
        GameObject gameUI = GameObject.Find("GameUI");
        pauseMenuUIAnimation = gameUI.GetComponentInChildren<PauseMenuUIAnimation>();
        pauseMenuController = gameUI.GetComponentInChildren<PauseMenuController>();
    }
	
	void Update () 
    {
		
	}

    //调用负责游戏界面各种UI动画效果播放的脚本中的图片缩小动画
    public void SetScaleNarrow(Image mImage)
    {
        pauseMenuUIAnimation.SetScaleNarrow(mImage);
    }

    //调用负责游戏界面各种UI动画效果播放的脚本中的图片放大动画
    public void SetScaleEnlarge(Image mImage)
    {
        pauseMenuUIAnimation.SetScaleEnlarge(mImage);
    }

    //设置当前button选择
    public void SetSelect(Button button)
    {
        // Gives the passed button EventSystem focus.
        button.Select();
    }

    //打开弹窗提示
    public void Open_PromptWindows(MenuButton sender)
    {
        pauseMenuController.Open_PromptWindows(sender);
    }
}
