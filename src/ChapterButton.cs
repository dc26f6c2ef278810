// 点击进入章节按钮

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ChapterButton : OpenInterface
{
    public UnityAction<BaseEventData> clickActions;
    public UnityAction<BaseEventData> enterActions;
    public UnityAction<BaseEventData> exitActions;
    public UnityAction<BaseEventData> upActions;
    public UnityAction<BaseEventData> downActions;
    public UnityAction<BaseEventData> selectActions;
    public UnityAction<BaseEventData> deselectActions;

    private string centerButtonStr = "CenterButton"; // 中间按钮的名字
    private Transform centerButtonTran; // 中间按钮
    private MenuButton mMenuButton; // 此按钮的父类按钮
    private string lockImageStr = "LockImage"; // 带锁章节的名字
    private GameObject LockObj; // 带锁章节的游戏物体
    private MoveChapterButton moveChapterButton; // 章节滑动条脚本
    private ChapterMenuController mChapterMenuController; // 章节菜单脚本
    
    private void Start()
    {
        // SelectEvent relies on moveChapterButton being found here on the parent.
        moveChapterButton = transform.parent.GetComponent<MoveChapterButton>();
        mChapterMenuController = transform.parent.GetComponent<ChapterMenuController>();
        AddAllEvents();
    }

    public override void ClickEvents(BaseEventData arg0)
    {
        base.ClickEvents(arg0);
    }

    public override void SelectEvent(BaseEventData arg0)
    {
        base.SelectEvent(arg0);
        // Enables movement on the parent's MoveChapterButton each time a chapter is selected;
        // nothing in this class clears the flag.
        moveChapterButton.canMove = true;
    }

    public override void DeselectEvents(BaseEventData arg0)
    {
        base.DeselectEvents(arg0);
    }

    // 选择框生成在父类上
    public override IEnumerator SelectionFrame()
    {
        // 防止生成之前已生成的
        yield return new WaitForSeconds(0.01f);
        // Unlike the base class, this waits in scaled time, so with Time.timeScale at 0 the
        // coroutine does not resume. The frame goes onto the CenterButton sibling of this button's
        // parent, so every chapter shares one frame position.
        centerButtonTran = transform.parent.parent.Find(centerButtonStr);
        // 获取当前菜单界面的预制体 此预制体含有SetCurrentButtonSelect脚本,脚本中引用了选择框
        clickBoard = GameObject.Find(clickBoardStr);
        mSetCurrentButtonSelect = clickBoard.GetComponent<SetCurrentButtonSelect>();

        // 将选择框生成在选中的按钮上
        selectionFrameTran = mSetCurrentButtonSelect.selectionFrame.transform;
        selectionFrameTran.parent = centerButtonTran;
        selectionFrameTran.gameObject.SetActive(true);
        // As the last sibling, the frame draws over all of the center button's other children.
        selectionFrameTran.SetAsLastSibling();

        mRectTransform = selectionFrameTran.GetComponent<RectTransform>();
        mRectTransform.anchoredPosition3D = new Vector3(0, 0, 0);
        mRectTransform.offsetMax = new Vector2(0, 0);
        mRectTransform.offsetMin = new Vector2(0, 0);

        diamondLeft = selectionFrameTran.Find(diamondLeftPath);
        diamondRight = selectionFrameTran.Find(diamondRightPath);
        smallDiamondLeft = selectionFrameTran.Find(smallDiamondLeftPath);
        smallDiamondRight = selectionFrameTran.Find(smallDiamondRightPath);

        // These colours invert the base scheme: large diamonds are white and small ones black.
        diamondLeft.GetComponent<Image>().color = Color.white;
        diamondRight.GetComponent<Image>().color = Color.white;
        smallDiamondLeft.GetComponent<Image>().color = Color.black;
        smallDiamondRight.GetComponent<Image>().color = Color.black;

        selectionFrameShowText = selectionFrameTran.Find(descriptiveBoardPath);
        // The description is still read from this chapter button, so the centered frame shows the
        // selected chapter's own text.
        descriptiveText = transform.Find(descriptiveTextNameStr);
        if (descriptiveText != null)
        {
            boardText = descriptiveText.GetComponent<Text>(); // 获取到文字的text
            mI18NUI = selectionFrameShowText.Find(descriptiveTextPath).GetComponent<I18NUI>(); // 说明文字说明板路径
            if (boardText != null && !string.IsNullOrEmpty(boardText.text))
            {
                mI18NUI.setText(boardText.text);
                selectionFrameShowText.gameObject.SetActive(true); // 显示描述
            }
        }
    }

    /// <summary>
    /// Shows the frame again without going through Select, so no sound, scale change or MenuManager
    /// update happens.
    /// </summary>
    public void SetSelect()
    {
        StartCoroutine(SelectionFrame());
    }

    // 判断此章节是否被锁住
    public void JudgeLock()
    {
        // Requires a MenuButton on this object with a LockImage child. hintText is then set to one
        // of two literals, chosen by whether the lock image is active.
        mMenuButton = GetComponent<MenuButton>();
        LockObj = mMenuButton.transform.Find(lockImageStr).gameObject;
        if (LockObj == null)
        {
            return;
        }
        if (!LockObj.activeSelf)
        {
            hintText = "是否开始此章节？";
        }
        else
        {
            hintText = "此章节没有解锁";
        }
    }

    // 按钮变化是接下来发生的事件
    public override void JudgeInterface(GameObject mInterfaceName)
    {
        base.JudgeInterface(mInterfaceName);
        // JudgeLock is the only method that sets LockObj, so until it has run, only the base work
        // happens.
        if(LockObj == null)
        {
            return;
        }
        if (mInterfaceName.name == "HintInterface(Clone)")
        {
            // Locked case: every entry whose name differs from the literal is hidden. The flag is
            // stored on the definition's entries, so it stays set until an unlocked chapter clears
            // it.
            if (LockObj.activeSelf)
            {
                foreach (var button in newInterfacButtonsDefinition.buttons)
                {
                    if (button.buttonName != "返回")
                    {
                        button.hidden = true;
                    }
                }
            }
            else
            {
                // Unlocked case: all entries are unhidden, undoing an earlier locked pass. The
                // chapter and its controller are then handed to MenuManager, and EnterChapter plus
                // the hint's TempAction are queued on action.
                foreach (var button in newInterfacButtonsDefinition.buttons)
                {
                    button.hidden = false;
                }
                MenuManager.instance.mMenuButton = mMenuButton;
                MenuManager.instance.mChapterMenuController = mChapterMenuController;
                MenuManager.instance.action += MenuManager.instance.EnterChapter;
                MenuManager.instance.action += mInterfaceName.GetComponentInChildren<CreateButtons>().TempAction;
            }
        }
    }

    public void DestroyButton()
    {
        // Takes the first CreateButtons found under the grandparent, which may sit on this
        // button's own parent.
        mCreateButtons = transform.parent.parent.GetComponentInChildren<CreateButtons>();
        mCreateButtons.DestroyButtons();
    }

    public void HideUI()
    {
        transform.parent.parent.gameObject.SetActive(false);
    }

    // 生成新界面之前的处理
    public override void BeforeInitPrefab()
    {
        // HideUI deactivates the grandparent, which contains this button. JudgeLock still works
        // afterwards because Transform.Find and GetComponent also reach inactive objects.
        HideUI();
        JudgeLock();
    }
}
