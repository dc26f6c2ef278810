// 点击进入章节按钮

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ChapterButton_1 : OpenInterface
{
    /// <summary>
    /// Child name used by the TextColorChange override in place of the base class's lookup name.
    /// </summary>
    private string ButtonNameStr = "displayName"; // 按钮名字
    private ChapterMenuController mChapterMenuController; // 章节菜单脚本

    void Start()
    {
        mChapterMenuController = transform.parent.GetComponent<ChapterMenuController>();
        AddAllEvents();
    }

    // 修改按钮名字颜色
    public override void TextColorChange()
    {
        // Same as the base method but without its debug log, and using this class's child name.
        ButtonNameTran = transform.Find(ButtonNameStr);
        if (ButtonNameTran == null)
        {
            return;
        }

        mButtonNameText = ButtonNameTran.GetComponent<Text>();

        if (isSelected)
        {
            mButtonNameText.color = Color.white;
        }
        else
        {
            mButtonNameText.color = Color.black;
        }
    }
    
    // 按钮变化是接下来发生的事件
    public override void JudgeInterface(GameObject mInterfaceName)
    {
        base.JudgeInterface(mInterfaceName);
        // Unlike ChapterButton, there is no lock check here: every hint interface hands this
        // chapter to MenuManager and queues EnterChapter and the hint's TempAction.
        if (mInterfaceName.name == "HintInterface(Clone)")
        {
            // 弹出是否开启此章节时,按下按钮做的处理
            MenuManager.instance.mMenuButton = GetComponent<MenuButton>();
            MenuManager.instance.mChapterMenuController = mChapterMenuController;
            MenuManager.instance.action += MenuManager.instance.EnterChapter;
            MenuManager.instance.action += mInterfaceName.GetComponentInChildren<CreateButtons>().TempAction;
        }
    }

    // 生成新界面之前的处理
    public override void BeforeInitPrefab()
    {
        // Hides the grandparent first, then destroys buttons through the first CreateButtons found
        // under it.
        HideUI();
        DestroyButton();
    }

    public void HideUI()
    {
        transform.parent.parent.gameObject.SetActive(false);
    }

    public void DestroyButton()
    {
        mCreateButtons = transform.parent.parent.GetComponentInChildren<CreateButtons>();
        mCreateButtons.DestroyButtons();
    }
}
