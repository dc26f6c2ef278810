/*
 * Save slot row. Selecting it copies its scene name and save point into the SceneName panel under
 * its parent. Clicking it continues the game from the file name in its fileName child. Panel
 * labels are written through I18NUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 读取存档界面
/// 循环显示当前存档文件的场景及其他信息
/// </summary>
public class ShowCurrentSaveFileScene_02 : ButtonsParentClass
{
	[HideInInspector] public GameObject showTextObj;//场景名称节点
	[HideInInspector] public Text number;//存档点数字组件
	[HideInInspector] public Text savePointText;//存档点文本组件
	[HideInInspector] public Text savePointNumber;//存档点替换文本组件

    [HideInInspector] public Text mFileNameText; //存档文件名节点

    public Text mSceneName;
    public Text mSavePointNumber;


    // Use this for initialization
    void Start()
	{
        
	}
	
	IEnumerator ShowText()
	{
		yield return new WaitForSecondsRealtime(0.02f);
		ChangeShowText();
		ChangeSavePointNumber();
	}

    /// <summary>
    /// 改变显示文本内容
    /// </summary>
    public void ChangeShowText()
	{
		// The path is resolved from the parent, so slots sharing that parent all write to one
		// panel.
		showTextObj = transform.parent.Find("SceneName/sceneName").gameObject;
		if(showTextObj == null)
		{
			return;
		}
        //自动修改文字，并将原文字保存用于翻译 2019.01.16
        showTextObj.GetComponent<I18NUI>().setText(mSceneName.text);
	}

    /// <summary>
    /// 改变显示的存档点数
    /// </summary>
    [ContextMenu("ChangeSavePointNumber")]
    public void ChangeSavePointNumber()
	{
		savePointText = transform.parent.Find("SceneName/savePointNumber/savePoint").GetComponent<Text>();
		number = transform.parent.Find("SceneName/savePointNumber/number").GetComponent<Text>();
		savePointNumber = transform.parent.Find("SceneName/savePointNumber").GetComponent<Text>();
		if(savePointText == null || number == null || savePointNumber == null)
		{
			return;
		}

		// An empty save point text blanks the label; any other value shows the fixed save point
		// label.
		if(string.IsNullOrEmpty(mSavePointNumber.text))
		{
            savePointText.GetComponent<I18NUI>().setText(string.Empty);
		}
		else
		{
            savePointText.GetComponent<I18NUI>().setText("存档点");
		}
		// This check runs after the label step, so "0" overrides it: number shows the fixed start
		// text and the label is blanked. For "3" the label is kept and number shows "3".
		if(mSavePointNumber.text == "0")
		{
            number.GetComponent<I18NUI>().setText("开始");
            savePointText.GetComponent<I18NUI>().setText(string.Empty);
		}
		else
		{
            number.GetComponent<I18NUI>().setText(mSavePointNumber.text);
		}
        //自动修改文字，并将原文字保存用于翻译 2019.01.16
        savePointNumber.GetComponent<I18NUI>().setText(savePointText.text +" "+ number.text);
	}

    /// <summary>
    /// 选中事件
    /// </summary>
    public override void SelectEvent(UnityEngine.EventSystems.BaseEventData arg0)
	{		
		base.SelectEvent(arg0);
		ChangeShowText();
		ChangeSavePointNumber();
	}

    /// <summary>
    /// 点击事件
    /// </summary>
    public override void ClickEvents(UnityEngine.EventSystems.BaseEventData arg0)
	{
        mFileNameText = transform.Find("fileName").GetComponent<Text>();
        // An empty slot returns before the click effect, so nothing happens.
        if (string.IsNullOrEmpty(mFileNameText.text))
        {
            return;
        }
        ButtonsParentClass.EffectiveClickEffect();
        MenuManager.instance.ContinueGame(mFileNameText.text);
		
	}
}
