/*
 * Restores focus to the button and slider that MenuManager remembers, but only while some
 * CreateButtons exists in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 剧情系统
/// 用来跳转选择过的按钮
/// </summary>
public class SetCurrentButtonSelect : MonoBehaviour
{
    public GameObject selectionFrame;

	private CreateButtons mCreateButtons;
	private Button mButton;
	private Slider mSlider;

	
	//按钮选中当前按钮
	public void SelectCurrentButton()
	{
		mCreateButtons= FindObjectOfType<CreateButtons>();
		if(mCreateButtons != null)
		{
			mButton = MenuManager.currentButton;
			if(mButton != null)
			{
				mButton.Select();
			}
			mSlider = MenuManager.currentSlider;
			if(mSlider != null)
			{
				// When both are set, the slider is selected last and keeps the selection.
				mSlider.Select();
			}
		}
	}
}
