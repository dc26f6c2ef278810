/*
 * Base behaviour for menu buttons: it routes Unity EventTrigger events to virtual handlers and
 * keeps one shared selection frame on whichever button is selected. AddAllEvents registers the
 * seven handlers. Hover calls Button.Select, and the resulting select event then sets isSelected,
 * scales the ButtonBg child, recolours the ButtonName text, publishes this button or slider to
 * MenuManager's static fields, and starts the SelectionFrame coroutine. That coroutine reparents
 * the frame held by the ClickBoard object's SetCurrentButtonSelect onto this button. Deselect
 * reverses the scale and colour and hides the description board, OnDisable resets the same state,
 * and Update clicks while selected whenever MenuManager.canSubmit holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Base for menu buttons: hover or keyboard focus selects the button, and selection sets the
/// background scale, the label colour and the shared selection frame.
/// </summary>
public class ButtonsParentClass : MonoBehaviour
{
    /// <summary>
    /// Looked up with GameObject.Find in EffectiveClickEffect; the effect object is then searched
    /// for by name among that object's direct children.
    /// </summary>
    private static string canvasStr = "Main Camera"; // canvas名字
    private static string effectObjNameStr = "Quad"; // 生成选择框名字
    /// <summary>
    /// Selected size is 95% wide and 90% high; BgScaleChange sets one of these two values according
    /// to isSelected.
    /// </summary>
    [HideInInspector] public Vector3 originalScaleSize = new Vector3(1f, 1f, 1f); // 按钮缩放原始大小
    [HideInInspector] public Vector3 narrowedScaleSize = new Vector3(0.95f, 0.9f, 0.9f); // 按钮缩放后大小
    [HideInInspector] public string buttonBgStr = "ButtonBg"; // 按钮背景的名字
    private string buttonNameStr = "ButtonName"; // 按钮名字的名字
    [HideInInspector] public string clickBoardStr = "ClickBoard"; // 预制体的名字
    [TextArea] public string hintText; // 如果此按钮打开的是提示窗口时,将会提示这些文字
    [HideInInspector] public string descriptiveBoardPath = "两个菱形/Right菱形/说明板"; // 说明板的相对路径
    [HideInInspector] public string descriptiveTextPath = "子菜单说明：/说明字"; // 说明文字的相对路径
    [HideInInspector] public string descriptiveTextNameStr = "DescriptiveText"; // 说明文字的名字
    [HideInInspector] public string diamondLeftPath = "两个菱形/Left菱形"; // 左菱形的相对路径
    [HideInInspector] public string diamondRightPath = "两个菱形/Right菱形"; // 右菱形的相对路径
    [HideInInspector] public string smallDiamondLeftPath = "两个菱形/Left菱形/Image小菱形"; // 左下角的小菱形的路径
    [HideInInspector] public string smallDiamondRightPath = "两个菱形/Right菱形/Image小菱形"; // 右下角的小菱形的路径

    /// <summary>
    /// SelectEvent sets this true, while DeselectEvents and OnDisable set it false; Update,
    /// BgScaleChange and TextColorChange all read it.
    /// </summary>
    [HideInInspector] public bool isSelected;
    /// <summary>
    /// Nothing in this class ever assigns this field, so Update passes null to ClickEvents; the
    /// base ClickEvents ignores its argument.
    /// </summary>
    private BaseEventData baseEventData;
    private Transform mTran;
    [HideInInspector] private Transform buttonNameTran; // 按钮名字的tran
    [HideInInspector] public Text mButtonNameText; // 按钮名字的Text
    private Transform parent; // 按钮的父类
    private CreateButtons createButtons; // 预制体的CreateButtons脚本
    private Button thisButton; // 此按钮
    private Slider thisSlider; // 此滚动条
    [HideInInspector] public GameObject clickBoard; // 组合预制体
    [HideInInspector] public SetCurrentButtonSelect mSetCurrentButtonSelect; // 组合预制体里的SetCurrentButtonSelect脚本
    [HideInInspector] public Transform selectionFrameTran; // 选择框
    [HideInInspector] public RectTransform mRectTransform; // 选择框这个Obj的RectTransform
    [HideInInspector] public Transform descriptiveText; // 此按钮描述的文字
    [HideInInspector] public Text boardText; // 说明文字
    [HideInInspector] public I18NUI mI18NUI; // 说明文字中用于显示文字的I18NUI组件 
    [HideInInspector] public Transform selectionFrameShowText; // 显示描述的面板
    [HideInInspector] public Transform diamondLeft; // 左菱形
    [HideInInspector] public Transform diamondRight; // 右菱形
    [HideInInspector] public Transform smallDiamondLeft; // 左下角的小菱形
    [HideInInspector] public Transform smallDiamondRight; // 右下角的小菱形

    /// <summary>
    /// These are static, so every button shares the last camera object and effect object that were
    /// found.
    /// </summary>
    private static GameObject canvasObj; // canvasObj
    private static GameObject effectObj; // 选择框

    // 按钮名字的tran
    public Transform ButtonNameTran
    {
        set { buttonNameTran = value; }
        get { return buttonNameTran; }
    }

    // 脚本未启用时调用
    public virtual void OnDisable()
    {
        // 还原各个状态
        isSelected = false;
        // 还原按钮背景为原大小
        if (mTran != null && mTran.localScale != originalScaleSize)
        {
            // mTran and mButtonNameText are filled only by BgScaleChange and TextColorChange, so a
            // button that was never selected skips both resets.
            mTran.localScale = originalScaleSize;
        }

        // 按钮名字还原黑色
        if (mButtonNameText != null && mButtonNameText.color != Color.black)
        {
            mButtonNameText.color = Color.black;
        }
    }

    public virtual void Update()
    {
        // This runs on every frame that both flags hold, so the selected button is clicked once
        // per frame for as long as MenuManager.canSubmit stays true.
        if (MenuManager.canSubmit && isSelected)
        {
            ClickEvents(baseEventData);
        }
    }

    // 此按钮有效点击后 生成按钮部分
    // 如果如果此世界canvas上没有赋予正确的摄像机将不能生效
    public static void EffectiveClickEffect()
    {
        // If either lookup finds nothing, the next member access throws. Activating the child is
        // the whole visible effect.
        canvasObj = GameObject.Find(canvasStr);
        effectObj = canvasObj.transform.Find(effectObjNameStr).gameObject;
        effectObj.SetActive(true);
    }

    // 绑定此预制体上的各个事件
    public void AddAllEvents()
    {
        // Each call appends new entries, so calling AddAllEvents twice makes every handler fire
        // twice.
        AddEventTrigger(transform, EventTriggerType.PointerClick, ClickEvents);
        AddEventTrigger(transform, EventTriggerType.PointerEnter, EnterEvents);
        AddEventTrigger(transform, EventTriggerType.PointerExit, ExitEvents);
        AddEventTrigger(transform, EventTriggerType.PointerUp, UpEvents);
        AddEventTrigger(transform, EventTriggerType.PointerDown, DownEvents);
        AddEventTrigger(transform, EventTriggerType.Select, SelectEvent);
        AddEventTrigger(transform, EventTriggerType.Deselect, DeselectEvents);
    }

    // 绑定事件
    public void AddEventTrigger(Transform insObject, EventTriggerType eventType,
        UnityAction<BaseEventData> myFunction)
    {
        // Falls back to the first EventTrigger found in the children. If neither this object nor
        // its children have one, the event is not bound and nothing reports it.
        EventTrigger mEventTrigger = insObject.GetComponent<EventTrigger>();
        if (mEventTrigger == null)
        {
            mEventTrigger = insObject.GetComponentInChildren<EventTrigger>();
            if (mEventTrigger == null)
            {
                return;
            }
        }

        EventTrigger.Entry mEntry = new EventTrigger.Entry();
        mEntry.eventID = eventType;
        mEntry.callback.AddListener(myFunction);
        mEventTrigger.triggers.Add(mEntry);
    }

    // 点击事件
    public virtual void ClickEvents(BaseEventData arg0)
    {
        // Re-raises the Button's own onClick, so a pointer click and a keyboard submit through
        // Update reach the same listeners.
        GetComponent<Button>().onClick.Invoke();
    }

    // 鼠标移到其上时触发事件
    public virtual void EnterEvents(BaseEventData arg0)
    {
        // Hover goes through Button.Select so mouse and keyboard share one path: the EventSystem
        // then sends the Select event, which runs SelectEvent.
        GetComponent<Button>().Select();
    }

    // 鼠标移出其上时触发事件
    public virtual void ExitEvents(BaseEventData arg0)
    {
    }

    // 不是选择按钮时(即俩button菱形当前不是背景色)时鼠标托起时
    public virtual void UpEvents(BaseEventData arg0)
    {
    }

    // 不是选择按钮时(即俩button菱形当前不是背景色)时鼠标按下时
    public virtual void DownEvents(BaseEventData arg0)
    {
    }

    // 选中时
    public virtual void SelectEvent(BaseEventData arg0)
    {
        UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionMoveStr);
        isSelected = true;
        BgScaleChange(); // 选择时按钮背景拉伸
        TextColorChange(); // 选择时按钮名字白色
        SetThisButtonCurrentButton(); // 给当前的button赋值
        StartCoroutine(SelectionFrame()); // 生成选择框
    }

    // 未选中时
    public virtual void DeselectEvents(BaseEventData arg0)
    {
        isSelected = false;
        BgScaleChange(); // 未选择时按钮背景恢复原大小
        TextColorChange(); // 未选择时按钮名字黑色

        // 隐藏说明板
        if (selectionFrameShowText != null)
        {
            // The board belongs to the shared frame, so it stays hidden until the next button's
            // SelectionFrame finds non-empty description text.
            selectionFrameShowText.gameObject.SetActive(false);
        }
    }

    // 修改按钮背景大小
    public virtual void BgScaleChange()
    {
        // The background child is found again on every call. Example: when selected, the scale
        // becomes (0.95, 0.9, 0.9), so a 200x60 background shows as 190x54.
        mTran = transform.Find(buttonBgStr);
        if (mTran == null)
        {
            return;
        }

        if (isSelected)
        {
            mTran.localScale = narrowedScaleSize;
        }
        else
        {
            mTran.localScale = originalScaleSize;
        }

        Debug.Log(name + "_BgScaleChange");
    }

    // 修改按钮名字颜色
    public virtual void TextColorChange()
    {
        // Looks up the named child directly under this transform; ChapterButton_1 overrides this
        // method to use a different child name.
        ButtonNameTran = transform.Find(buttonNameStr);
        if (ButtonNameTran == null)
        {
            return;
        }


        // This assumes the child carries a Text component; without one, setting the colour below
        // throws.
        mButtonNameText = ButtonNameTran.GetComponent<Text>();

        if (isSelected)
        {
            mButtonNameText.color = Color.white;
        }
        else
        {
            mButtonNameText.color = Color.black;
        }

        Debug.Log(name + "_TextColorChange");
    }

    // 给MenuManager的currentButton变量赋值
    public void SetThisButtonCurrentButton()
    {
        parent = transform.parent;
        createButtons = parent.GetComponent<CreateButtons>();

        thisButton = GetComponent<Button>();
        thisSlider = GetComponentInChildren<Slider>();
        // Button and slider are mutually exclusive in MenuManager, because each branch nulls the
        // other. When both exist, the slider check runs second and wins, so currentButton ends as
        // null.
        if (thisButton != null)
        {
            MenuManager.currentButton = thisButton;
            MenuManager.currentSlider = null;
        }

        if (thisSlider != null)
        {
            MenuManager.currentSlider = thisSlider;
            MenuManager.currentButton = null;
        }

        Debug.Log(name + "_SetThisButtonCurrentButton");
    }

    // 动态生成一个选择框
    public virtual IEnumerator SelectionFrame()
    {
        // 防止生成之前已生成的
        yield return new WaitForSecondsRealtime(0.01f);

        // 获取当前菜单界面的预制体 此预制体含有SetCurrentButtonSelect脚本,脚本中引用了选择框
        clickBoard = GameObject.Find(clickBoardStr);
        // GameObject.Find returns only active objects, so with no active ClickBoard, clickBoard is
        // null and this line throws.
        mSetCurrentButtonSelect = clickBoard.GetComponent<SetCurrentButtonSelect>();

        // 将选择框生成在选中的按钮上
        selectionFrameTran = mSetCurrentButtonSelect.selectionFrame.transform;
        // There is only one frame object, so reparenting it here also takes it off the previously
        // selected button.
        selectionFrameTran.parent = transform;
        selectionFrameTran.gameObject.SetActive(true);
        // Index 1 places the frame after the first child, so it draws above that child and below
        // the later siblings.
        selectionFrameTran.SetSiblingIndex(1);

        mRectTransform = selectionFrameTran.GetComponent<RectTransform>();
        // A zero anchored position and zero offsets make the frame's rect equal its anchor rect,
        // which fills this button when the anchors span the parent.
        mRectTransform.anchoredPosition3D = new Vector3(0, 0, 0);
        mRectTransform.offsetMax = new Vector2(0, 0);
        mRectTransform.offsetMin = new Vector2(0, 0);

        diamondLeft = selectionFrameTran.Find(diamondLeftPath);
        diamondRight = selectionFrameTran.Find(diamondRightPath);
        smallDiamondLeft = selectionFrameTran.Find(smallDiamondLeftPath);
        smallDiamondRight = selectionFrameTran.Find(smallDiamondRightPath);

        // Large diamonds are coloured black and small ones white; ChapterButton uses the inverse
        // scheme.
        diamondLeft.GetComponent<Image>().color = Color.black;
        diamondRight.GetComponent<Image>().color = Color.black;
        smallDiamondLeft.GetComponent<Image>().color = Color.white;
        smallDiamondRight.GetComponent<Image>().color = Color.white;

        selectionFrameShowText = selectionFrameTran.Find(descriptiveBoardPath);
        // The description text is a child of this button, while the board that displays it belongs
        // to the shared frame.
        descriptiveText = transform.Find(descriptiveTextNameStr);
        if (descriptiveText != null)
        {
            boardText = descriptiveText.GetComponent<Text>(); // 获取到文字的text
            mI18NUI = selectionFrameShowText.Find(descriptiveTextPath).GetComponent<I18NUI>(); // 说明文字说明板路径
            // The board is shown only for non-empty text; otherwise it is left in whatever state
            // it already had.
            if (boardText != null && !string.IsNullOrEmpty(boardText.text))
            {
                mI18NUI.setText(boardText.text);
                selectionFrameShowText.gameObject.SetActive(true); // 显示描述
            }
        }

        Debug.Log(name + "_SelectionFrame");
    }
}
