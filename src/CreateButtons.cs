/*
 * Builds a menu panel's controls at run time from a ButtonsDefinition each time the component is
 * enabled, then sizes a shared background around the panel's vertical layout and selects a
 * starting control. InitButtons creates one prefab instance per shown entry and wires it according
 * to the clone's name: it can open a new interface, return to upperInterface, or confirm queued
 * MenuManager actions. It then fills the label, background sprite, description and hint, and
 * attaches pointer and selection triggers through AddAllTypesEvents. FocusOnButton records the
 * resulting Buttons and Sliders in the public arrays, and DestroyButtons walks those arrays to
 * tear the panel down. The background objects are found by name and held in static fields, so all
 * instances share them and the latest SetBg call decides their layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class CreateButtons : MonoBehaviour
{
    /// <summary>
    /// SetBg finds the canvas with a scene-wide GameObject.Find; the other names are looked up as
    /// children of the Bg object.
    /// </summary>
    private static string canvasStr = "MenuCanvas";
    private static string bgStr = "Bg";
    private static string bgImage_upStr = "BgImage_up";
    private static string bgImage_downStr = "BgImage_down";
    private static string line_leftStr = "Line_left";
    private static string line_rightStr = "Line_right";

    [Header("定义的按钮")]
    public ButtonsDefinition buttonsDefinition;

    /// <summary>
    /// Child names looked up under each new button; a prefab without ButtonName or ButtonBg makes
    /// InitButtons throw when it calls GetComponent on the missing child.
    /// </summary>
    private string buttonBgStr = "ButtonBg";
    private string buttonNameStr = "ButtonName";
    private string descriptiveTextNameStr = "DescriptiveText";

    /// <summary>
    /// Given to each ReturnButton's ReturnInterface as the interface it reopens; it stays null
    /// unless something assigns it.
    /// </summary>
    [HideInInspector]
    public GameObject upperInterface;

    /// <summary>
    /// Filled by FocusOnButton and emptied by DestroyButtons.
    /// </summary>
    [HideInInspector]
    public Button[] buttonArray;
    [HideInInspector]
    public Slider[] sliderArray;
    /// <summary>
    /// Chooses which end of the slider and button arrays FocusOnButton searches from.
    /// </summary>
    [Header("聚焦在最后一个按钮(默认聚焦第一个)")]
    public bool focusOnTheLastButton;
    /// <summary>
    /// InitButtons sets this after its loop; nothing in this class sets it back to false.
    /// </summary>
    [Header("此界面按钮已创建完成")]
    public bool completeInitButtons;

    /// <summary>
    /// Holds the instance being built; AddAllTypesEvents attaches triggers to this field rather
    /// than to its mObj argument, so it must hold the current button when that method runs.
    /// </summary>
    private GameObject mButtonPrefab;
    private Image mButtonBg;
    private GameObject descriptiveText;

    private RectTransform mRectTransform;
    private ButtonsParentClass mButtonsParentClass;

    /// <summary>
    /// Static, so every CreateButtons instance shares one set of background objects.
    /// </summary>
    private static GameObject canvasObj;
    [HideInInspector]
    public static GameObject bgObj;
    private static GameObject bgImage_up;
    private static GameObject bgImage_down;
    private static GameObject line_left;
    private static GameObject line_right;

    [HideInInspector]
    public Button currentButton;
    [HideInInspector]
    public Slider currentSlider;

    private BuildSettings mLoadedSettings;

    /// <summary>
    /// Settings are read before InitButtons because it checks disableSave. DestroyButtons
    /// deactivates this object, so reopening the panel runs this again and builds a fresh set of
    /// buttons.
    /// </summary>
    private void OnEnable()
    {
        mLoadedSettings = BuildSettingsLoader.LoadedSettings;
        InitButtons();
        StartCoroutine(SetBg(this.gameObject));
    }
    public void InitButtons()
    {
        // With no definition, nothing is built, completeInitButtons is left as it was and no
        // control is focused.
        if (buttonsDefinition == null)
        {
            return;
        }

        foreach (ButtonsDefinition.ButtonInfo mButtonInfo in buttonsDefinition.buttons)
        {
            // Hidden entries get no instance at all; the Continue button, by contrast, is created
            // and then deactivated.
            if (mButtonInfo.hidden == true)
            {
                continue;
            }

            // && binds tighter than ||, so this matches an entry whose own prefab is named
            // ArchivesWindow, or an entry with no prefab whose default is named so. For example, a
            // null entry prefab, a default named ArchivesWindow and saveFiles.Count 0 cause the
            // entry to be skipped.
            if (mButtonInfo.newInterfacePrefab != null && mButtonInfo.newInterfacePrefab.name == "ArchivesWindow" ||
                (mButtonInfo.newInterfacePrefab == null && buttonsDefinition.defaultNewInterfacePrefab != null && buttonsDefinition.defaultNewInterfacePrefab.name == "ArchivesWindow"))
            {
                if (mLoadedSettings.disableSave || MenuManager.instance.saveFiles == null || MenuManager.instance.saveFiles.Count <= 0)
                {
                    continue;
                }
            }

            if (mButtonInfo.buttonPrefab != null)
            {
                mButtonPrefab = Instantiate(mButtonInfo.buttonPrefab);
            }
            else
            {
                mButtonPrefab = Instantiate(buttonsDefinition.defaultButtonPrefab);
            }

            // Setting transform.parent keeps the world position, so the reset below moves the
            // button to this panel's origin at unit scale.
            mButtonPrefab.transform.parent = this.transform;
            mRectTransform = mButtonPrefab.GetComponent<RectTransform>();

            // A (0,0) size keeps the prefab's own sizeDelta; a value such as (300,80) replaces it.
            if (mButtonInfo.size != new Vector2(0, 0))//Only if you want to change the value
            {
                mRectTransform.sizeDelta = mButtonInfo.size;
            }

            mRectTransform.anchoredPosition3D = new Vector3(0, 0, 0);
            mRectTransform.localScale = new Vector3(1, 1, 1);

            // The role is chosen from the clone name before the rename further down. Instantiate
            // adds "(Clone)", so exact matches include that suffix, while OpenInterfaceButton is
            // matched as a substring.
            if (mButtonPrefab.name.Contains("OpenInterfaceButton") || mButtonPrefab.name == "EasyButton(Clone)"
                || mButtonPrefab.name == "NormalButton(Clone)" || mButtonPrefab.name == "ChaptersWindow(Clone)" || mButtonPrefab.name == "LastStart(Clone)"
                || mButtonPrefab.name == "Restart(Clone)" || mButtonPrefab.name == "EnterTeachingLevel(Clone)"
                || mButtonPrefab.name == "EnterMainMenu(Clone)" || mButtonPrefab.name == "QuitGame(Clone)" || mButtonPrefab.name == "ProductionTeam(Clone)")
            {
                // The next interface is created under this panel's parent, and this panel is
                // handed over as the object to disable.
                mButtonPrefab.GetComponent<OpenInterface>().newInterfaceParent = this.transform.parent;

                if (mButtonInfo.newInterfacePrefab != null)
                {
                    mButtonPrefab.GetComponent<OpenInterface>().newInterfacePrefab = mButtonInfo.newInterfacePrefab;
                }
                else
                {
                    mButtonPrefab.GetComponent<OpenInterface>().newInterfacePrefab = buttonsDefinition.defaultNewInterfacePrefab;
                }

                // The nested definition lets the opened interface build its own buttons.
                mButtonPrefab.GetComponent<OpenInterface>().newInterfacButtonsDefinition = mButtonInfo.buttonsDefinition;
                mButtonPrefab.GetComponent<OpenInterface>().disabled0bj = this.gameObject;
            }
            else if (mButtonPrefab.name == "ReturnButton(Clone)")
            {
                mButtonPrefab.GetComponent<ReturnInterface>().interfaceToBeOpened = upperInterface;
            }
            else if (mButtonPrefab.name == "HintInterfaceconfirmButton(Clone)")
            {
                // The confirm button takes a snapshot of the pending click actions (a difficulty
                // choice) and of whatever is currently on the shared action delegate, then both are
                // emptied so the next hint window starts with an empty chain.
                UnityAction<BaseEventData> clickActions = MenuManager.instance.mClickActions;
                // The local copy keeps the pending actions alive in the lambda after the shared
                // field is set to null.
                if (clickActions != null) mButtonPrefab.GetComponent<Button>().onClick.AddListener(() => clickActions(null));
                MenuManager.instance.mClickActions = null;
                // Delegates are immutable, so this listener keeps the invocation list as it stands
                // now. The removals below give the field a new delegate without touching the one
                // already added. Removing a method that is not on the list changes nothing.
                mButtonPrefab.GetComponent<Button>().onClick.AddListener(MenuManager.instance.action);
                MenuManager.instance.action -= TempAction;
                MenuManager.instance.action -= MenuManager.instance.EnterChapter;
                MenuManager.instance.action -= MenuManager.instance.EnterMainMenu;
                MenuManager.instance.action -= MenuManager.instance.EnterTeachingLevel;
                MenuManager.instance.action -= MenuManager.instance.GameFromLastArchive;
                MenuManager.instance.action -= MenuManager.instance.newGame;
                MenuManager.instance.action -= MenuManager.instance.openProductionTeamWindow;
                MenuManager.instance.action -= MenuManager.instance.Quit;
                MenuManager.instance.action -= MenuManager.instance.Restart;
            }
            else if (mButtonPrefab.name == "MainMenuContinueButton(Clone)")
            {
                // The button still exists but is inactive, so FocusOnButton passes over it.
                if (mLoadedSettings.disableSave || MenuManager.instance.saveFiles == null || MenuManager.instance.saveFiles.Count <= 0)
                {
                    mButtonPrefab.SetActive(false);
                }
            }

            // The rename comes after all the name checks above, which rely on the clone name.
            mButtonPrefab.name = mButtonInfo.buttonName;
            mButtonPrefab.transform.Find(buttonNameStr).GetComponent<I18NUI>().setText(mButtonInfo.buttonName);
            mButtonBg = mButtonPrefab.transform.Find(buttonBgStr).GetComponent<Image>();

            if (mButtonInfo.bgSprite == null)
            {
                mButtonBg.sprite = buttonsDefinition.defaultBgSprite;
            }
            else
            {
                mButtonBg.sprite = mButtonInfo.bgSprite;
            }

            if (mButtonInfo.descriptiveText != string.Empty)
            {
                descriptiveText = mButtonPrefab.transform.Find(descriptiveTextNameStr).gameObject;
                descriptiveText.GetComponent<Text>().text = mButtonInfo.descriptiveText;
            }

            // The component is looked for on the root first, then in children; with none, the hint
            // is not set and AddAllTypesEvents also returns early.
            mButtonsParentClass = mButtonPrefab.GetComponent<ButtonsParentClass>();
            if (mButtonsParentClass == null)
            {
                mButtonsParentClass = mButtonPrefab.GetComponentInChildren<ButtonsParentClass>();
                if (mButtonsParentClass != null)
                {
                    mButtonsParentClass.hintText = mButtonInfo.hintText;
                }
            }
            else
            {
                mButtonsParentClass.hintText = mButtonInfo.hintText;
            }

            AddAllTypesEvents(mButtonInfo, mButtonPrefab);
        }

        completeInitButtons = true;
        // Called after the loop so the arrays include every button created in this pass.
        FocusOnButton();
    }

    /// <summary>
    /// Uses the EventTrigger on the object or the first one in its children, and returns silently
    /// if there is none. Each call appends a new entry, so two calls for the same event type make
    /// both callbacks fire.
    /// </summary>
    public void AddEventTrigger(Transform insObject, EventTriggerType eventType, UnityAction<BaseEventData> myFunction)
    {
        EventTrigger trigger = insObject.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = insObject.GetComponentInChildren<EventTrigger>();
            if (trigger == null)
            {
                return;
            }
        }

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback.AddListener(myFunction);
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// For each event, the ButtonsParentClass handler is combined with the entry's own UnityAction,
    /// the combined delegate is registered, and then the handler is removed. Because delegates are
    /// immutable, the trigger keeps the combination while the ButtonInfo field returns to its
    /// earlier value. For example, a null clickActions becomes ClickEvents alone for registration
    /// and null again afterwards.
    /// </summary>
    public void AddAllTypesEvents(ButtonsDefinition.ButtonInfo mButtonInfo, GameObject mObj)
    {
        ButtonsParentClass mButtonsParentClass = mObj.GetComponent<ButtonsParentClass>();
        if (mButtonsParentClass == null)
        {
            mButtonsParentClass = mObj.GetComponentInChildren<ButtonsParentClass>();
            if (mButtonsParentClass == null)
            {
                return;
            }
        }

        mButtonInfo.clickActions += mButtonsParentClass.ClickEvents;
        AddEventTrigger(mButtonPrefab.transform, EventTriggerType.PointerClick, mButtonInfo.clickActions);
        mButtonInfo.clickActions -= mButtonsParentClass.ClickEvents;

        mButtonInfo.enterActions += mButtonsParentClass.EnterEvents;
        AddEventTrigger(mButtonPrefab.transform, EventTriggerType.PointerEnter, mButtonInfo.enterActions);
        mButtonInfo.enterActions -= mButtonsParentClass.EnterEvents;

        mButtonInfo.exitActions += mButtonsParentClass.ExitEvents;
        AddEventTrigger(mButtonPrefab.transform, EventTriggerType.PointerExit, mButtonInfo.exitActions);
        mButtonInfo.exitActions -= mButtonsParentClass.ExitEvents;

        mButtonInfo.upActions += mButtonsParentClass.UpEvents;
        AddEventTrigger(mButtonPrefab.transform, EventTriggerType.PointerUp, mButtonInfo.upActions);
        mButtonInfo.upActions -= mButtonsParentClass.UpEvents;

        mButtonInfo.downActions += mButtonsParentClass.DownEvents;
        AddEventTrigger(mButtonPrefab.transform, EventTriggerType.PointerDown, mButtonInfo.downActions);
        mButtonInfo.downActions -= mButtonsParentClass.DownEvents;

        mButtonInfo.selectActions += mButtonsParentClass.SelectEvent;
        AddEventTrigger(mButtonPrefab.transform, EventTriggerType.Select, mButtonInfo.selectActions);
        mButtonInfo.selectActions -= mButtonsParentClass.SelectEvent;

        mButtonInfo.deselectActions += mButtonsParentClass.DeselectEvents;
        AddEventTrigger(mButtonPrefab.transform, EventTriggerType.Deselect, mButtonInfo.deselectActions);
        mButtonInfo.deselectActions -= mButtonsParentClass.DeselectEvents;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame. Array.Clear nulls the slots but keeps the
    /// array length; FocusOnButton replaces both arrays on the next build. Deactivating the object
    /// means the next enable rebuilds the panel through OnEnable.
    /// </summary>
    public void DestroyButtons()
    {
        RemoveSelectionFrameFromButton.RemoveSelectionFrame();

        if ((buttonArray != null) && (buttonArray.Length > 0))
        {
            foreach (Button mBut in buttonArray)
            {
                if (mBut != null)
                {
                    Destroy(mBut.gameObject);
                }
            }
            Array.Clear(buttonArray, 0, buttonArray.Length);
        }

        if ((sliderArray != null) && (sliderArray.Length > 0))
        {
            foreach (Slider mSlider in sliderArray)
            {
                Destroy(mSlider.gameObject);
            }
            Array.Clear(sliderArray, 0, sliderArray.Length);
        }

        // Clears the static current-control references on MenuManager, which differ from this
        // class's instance fields of the same names.
        MenuManager.currentButton = null;
        MenuManager.currentSlider = null;
        this.gameObject.SetActive(false);
    }

    public static IEnumerator SetBg(GameObject obj)
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the delay also passes while the game
        // is paused, and the search runs at least one frame later.
        yield return new WaitForSecondsRealtime(0.01f);

        canvasObj = GameObject.Find(canvasStr);
        bgObj = canvasObj.transform.Find(bgStr).gameObject;
        bgImage_up = bgObj.transform.Find(bgImage_upStr).gameObject;
        bgImage_down = bgObj.transform.Find(bgImage_downStr).gameObject;
        line_left = bgObj.transform.Find(line_leftStr).gameObject;
        line_right = bgObj.transform.Find(line_rightStr).gameObject;

        VerticalLayoutGroup vertical = obj.GetComponentInChildren<VerticalLayoutGroup>();
        if (vertical != null)
        {
            bgObj.SetActive(true);
            // Each band is 540 high and centred 270 beyond half the layout's height, so its inner
            // edge meets the layout. For a layout 400 high, verticalY = 200 + 270 = 470, the upper
            // band spans 200 to 740 and the lower band spans -740 to -200.
            var verticalY = (vertical.GetComponent<RectTransform>().sizeDelta.y) / 2 + 270;
            var verticalX = (vertical.GetComponent<RectTransform>().sizeDelta.x);
            bgImage_up.GetComponent<RectTransform>().sizeDelta = new Vector2(verticalX, 540);
            bgImage_down.GetComponent<RectTransform>().sizeDelta = new Vector2(verticalX, 540);

            bgImage_up.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, verticalY);
            bgImage_down.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -verticalY);
            // The lines sit at the layout's half width; a layout 600 wide puts line_left at x 301
            // and line_right at x -300.
            line_left.GetComponent<RectTransform>().anchoredPosition = new Vector2(vertical.GetComponent<RectTransform>().sizeDelta.x / 2 + 1, 0);
            line_right.GetComponent<RectTransform>().anchoredPosition = new Vector2(-vertical.GetComponent<RectTransform>().sizeDelta.x / 2, 0);
        }
        else
        {
            // Panels without a VerticalLayoutGroup hide the shared background.
            bgObj.SetActive(false);
        }
    }

    public void FocusOnButton()
    {
        // Every button, the hidden ones too, is recorded before any focus, so DestroyButtons finds
        // them all.
        buttonArray = this.GetComponentsInChildren<Button>(true);
        // Without includeInactive, only sliders in active hierarchies are found, unlike the
        // buttons.
        sliderArray = this.GetComponentsInChildren<Slider>();
        // An active slider takes priority: once one is selected, buttons are not considered.
        // activeSelf ignores parent state. If no candidate is active, nothing is selected.
        if (sliderArray.Length > 0)
        {
            if (focusOnTheLastButton == false)
            {
                for (int i = 0; i < sliderArray.Length; i++)
                {
                    if (sliderArray[i].gameObject.activeSelf == true)
                    {
                        sliderArray[i].Select();
                        return;
                    }
                }
            }
            else
            {
                for (int i = sliderArray.Length - 1; i >= 0; i--)
                {
                    if (sliderArray[i].gameObject.activeSelf == true)
                    {
                        sliderArray[i].Select();
                        return;
                    }
                }
            }
        }

        if (buttonArray.Length > 0)
        {
            // For buttons [A inactive, B, C], the forward search selects B and the backward search
            // selects C.
            if (focusOnTheLastButton == false)
            {
                for (int i = 0; i < buttonArray.Length; i++)
                {
                    if (buttonArray[i].gameObject.activeSelf == true)
                    {
                        buttonArray[i].Select();
                        return;
                    }
                }
            }
            else
            {
                for (int i = buttonArray.Length - 1; i >= 0; i--)
                {
                    if (buttonArray[i].gameObject.activeSelf == true)
                    {
                        buttonArray[i].Select();
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing when invoked. EnterMainMenu and EnterTeachingLevel add it to
    /// MenuManager.instance.action, and the confirm-button branch removes it.
    /// </summary>
    public void TempAction()
    {

    }
}
