/*
 * A menu row that shows an input axis and its current key, and opens a rebind dialog for that axis
 * when asked. init fills the row's texts, and RebindAxis hands axisName and negativeKey to
 * EIU_ControlsMenu. When the object is a clone named like the main-menu prefab, Start registers
 * the virtual handlers on an EventTrigger. Selecting the row then shrinks its background, turns
 * its name text white, records its Button or Slider in MenuManager's static fields, and starts a
 * coroutine. That coroutine moves the shared selection frame under this row and shows the row's
 * description text. Deselecting undoes the scale and colour and hides that description board.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.UI;
using Rewired;
using UnityEngine.Events;

namespace EIU
{
	public class EIU_AxisButton : MonoBehaviour
	{
        /// <summary>
        /// Names used only by EffectiveClickEffect: the object it finds by name, and the child of
        /// it that gets activated.
        /// </summary>
        private static string canvasStr = "Main Camera";
        private static string effectObjNameStr = "Quad";

        public Text axisName_text;
        public I18NUI translator;
        public Text keyName_text;
        [Space (10f)]
        public string axisName;
        public bool negativeKey;
        [HideInInspector]
        public Vector3 originalScaleSize = new Vector3(1, 1, 1);
        [HideInInspector]
        public Vector3 narrowedScaleSize = new Vector3(0.95f, 0.9f, 0.9f);
        [TextArea]
        public string hintText;

        [HideInInspector]
        public string buttonBgStr = "ButtonBg";
        private string buttonNameStr = "Axis Name";
        private Transform mTran;
        private Transform buttonNameTran;
        private Text mButtonNameText;
        /// <summary>
        /// Set by SelectEvent and DeselectEvents before BgScaleChange and TextColorChange read it,
        /// so those two must run after it changes.
        /// </summary>
        private bool isSelected;

        private Transform parent;
        private CreateButtons createButtons;

        private Button thisButton;
        private Slider thisSlider;

        [HideInInspector]
        public GameObject clickBoard;
        [HideInInspector]
        public string clickBoardStr = "ClickBoard";
        [HideInInspector]
        public SetCurrentButtonSelect mSetCurrentButtonSelect;
        [HideInInspector]
        public Transform selectionFrameTran;
        [HideInInspector]
        public RectTransform mRectTransform;
        [HideInInspector]
        public Transform descriptiveText;
        [HideInInspector]
        public Text boardText;
        [HideInInspector]
        public I18NUI mI18NUI;

        [HideInInspector]
        public Transform selectionFrameShowText;
        /// <summary>
        /// These paths are looked up from the selection frame's transform, not from this row.
        /// </summary>
        [HideInInspector]
        public string descriptiveBoardPath = "两个菱形/Right菱形/说明板";
        [HideInInspector]
        public string descriptiveTextPath = "子菜单说明：/说明字";
        [HideInInspector]
        public string descriptiveTextNameStr = "DescriptiveText";

        [HideInInspector]
        public Transform diamondLeft;
        [HideInInspector]
        public Transform diamondRight;
        [HideInInspector]
        public Transform smallDiamondLeft;
        [HideInInspector]
        public Transform smallDiamondRight;

        [HideInInspector]
        public string diamondLeftPath = "两个菱形/Left菱形";
        [HideInInspector]
        public string diamondRightPath = "两个菱形/Right菱形";
        [HideInInspector]
        public string smallDiamondLeftPath = "两个菱形/Left菱形/Image小菱形";
        [HideInInspector]
        public string smallDiamondRightPath = "两个菱形/Right菱形/Image小菱形";

        /// <summary>
        /// Static, so every row shares them, and each EffectiveClickEffect call overwrites them.
        /// </summary>
        private static GameObject canvasObj;
        private static GameObject effectObj;

        /// <summary>
        /// The description goes through the translator's setText rather than straight into a Text.
        /// nKey defaults to false.
        /// </summary>
        public void init( string axisName, string buttonDescription, string key, bool nKey = false)
        {
            this.axisName = axisName;
            translator.setText(buttonDescription);
            keyName_text.text = key;
            negativeKey = nKey;
        }

        public void ChangeKeyText(string key)
        {
            keyName_text.text = key;
        }

        //在菜单中用这个函数激活重新键入界面
        public void RebindAxis(UnityEngine.UI.Button button)
        {
            EIU_ControlsMenu.Instance().OpenRebindButtonDialog(axisName, negativeKey, button);
        }

        public void HoverClip()
        {
        }

        public void SetSelect(UnityEngine.UI.Button button)
        {
            button.Select();
        }

        /// <summary>
        /// A row disabled while selected comes back with the unselected look; the next Deselect
        /// keeps it.
        /// </summary>
        void OnEnable()
        {
            // The name text is reset to black even if it was white when the row was disabled.
            axisName_text.color = Color.black;

            // mTran is null until BgScaleChange has run once, so a row that was never selected
            // skips the reset.
            if (mTran != null && mTran.localScale != originalScaleSize)
            {
                mTran.localScale = originalScaleSize;
            }
        }
 
        void Start()
        {
            // Only clones whose name matches exactly get these handlers from this class. Any other
            // instance gets no select or deselect behaviour from here.
            if (this.gameObject.name == "Axis Prefab(mainMenu)(Clone)")
            {
                AddAllEvents();
            }
        }

        /// <summary>
        /// Empty hooks that subclasses can override. Only Enter and the Select and Deselect
        /// handlers do work here.
        /// </summary>
        public virtual void ClickEvents(BaseEventData arg0){}
        public virtual void EnterEvents(BaseEventData arg0)
        {
            // Hovering selects the button, so pointer hover and keyboard or pad navigation both
            // end in SelectEvent.
            GetComponent<Button>().Select();
        }
        public virtual void ExitEvents(BaseEventData arg0){}
        public virtual void UpEvents(BaseEventData arg0){}
        public virtual void DownEvents(BaseEventData arg0){}

        public virtual void SelectEvent(BaseEventData arg0)
        {
            UIAkEventsController.instance.PlayAudio(UIAkEventsController.instance.OptionMoveStr);

            // The flag is set first because the next two calls read it.
            isSelected = true;
            BgScaleChange();
            TextColorChange();
            SetThisButtonCurrentButton();
            StartCoroutine(SelectionFrame());
        }
        public virtual void DeselectEvents(BaseEventData arg0)
        {
            isSelected = false;
            BgScaleChange();
            TextColorChange();

            if (selectionFrameShowText != null)
            {
                selectionFrameShowText.gameObject.SetActive(false);
            }
        }

        public void BgScaleChange()
        {
            // The child is looked up again on every call and kept in mTran for OnEnable. Without a
            // ButtonBg child, nothing changes.
            mTran = this.transform.Find(buttonBgStr);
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
        }
        public void TextColorChange()
        {
            buttonNameTran = this.transform.Find(buttonNameStr);

            if (buttonNameTran == null)
            {
                return;
            }

            mButtonNameText = buttonNameTran.GetComponent<Text>();

            if (isSelected)
            {
                mButtonNameText.color = Color.white;
            }
            else
            {
                mButtonNameText.color = Color.black;
            }
        }

        /// <summary>
        /// If the row has both a Button and a Slider, the slider check runs second. MenuManager
        /// then holds the slider, and currentButton is null.
        /// </summary>
        public void SetThisButtonCurrentButton()
        {
            parent = this.transform.parent;
            createButtons = parent.GetComponent<CreateButtons>();
            thisButton = this.GetComponent<Button>();
            thisSlider = this.GetComponentInChildren<Slider>();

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
        }

        public virtual IEnumerator SelectionFrame()
        {
            // The wait uses real time, so it still ends when Time.timeScale is 0, as in a paused
            // menu.
            yield return new WaitForSecondsRealtime(0.01f);
            clickBoard = GameObject.Find(clickBoardStr);
            mSetCurrentButtonSelect = clickBoard.GetComponent<SetCurrentButtonSelect>();
            selectionFrameTran = mSetCurrentButtonSelect.selectionFrame.transform;
            // There is only one selection frame, so selecting this row takes it away from the row
            // that had it. Sibling index 0 draws it behind the row's other children.
            selectionFrameTran.parent = this.transform;
            selectionFrameTran.SetSiblingIndex(0);

            mRectTransform = selectionFrameTran.GetComponent<RectTransform>();
            // With the position and both offsets at zero, the frame's edges sit exactly on its
            // anchors inside this row.
            mRectTransform.anchoredPosition3D = new Vector3(0, 0, 0);
            mRectTransform.offsetMax = new Vector2(0, 0);
            mRectTransform.offsetMin = new Vector2(0, 0);

            diamondLeft = selectionFrameTran.Find(diamondLeftPath);
            diamondRight = selectionFrameTran.Find(diamondRightPath);
            smallDiamondLeft = selectionFrameTran.Find(smallDiamondLeftPath);
            smallDiamondRight = selectionFrameTran.Find(smallDiamondRightPath);

            // The diamond colours are set again on each selection, so changes made elsewhere do
            // not last past the next select.
            diamondLeft.GetComponent<Image>().color = Color.black;
            diamondRight.GetComponent<Image>().color = Color.black;
            smallDiamondLeft.GetComponent<Image>().color = Color.white;
            smallDiamondRight.GetComponent<Image>().color = Color.white;

            selectionFrameShowText = selectionFrameTran.Find(descriptiveBoardPath);
            // The description source is this row's own child named DescriptiveText. Its text is
            // copied onto the board inside the frame.
            descriptiveText = this.transform.Find(descriptiveTextNameStr);

            if( descriptiveText != null )
            {
                boardText = descriptiveText.GetComponent<Text>();
                mI18NUI = selectionFrameShowText.Find(descriptiveTextPath).GetComponent<I18NUI>();

                // The board is shown only when the row has non-empty text. Otherwise it keeps its
                // state, which the previous row's DeselectEvents normally set to hidden.
                if (boardText != null && !string.IsNullOrEmpty(boardText.text))
                {
                    mI18NUI.setText(boardText.text);
                    selectionFrameShowText.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Static and tied to no row. It finds the object by name on each call and activates the
        /// named child.
        /// </summary>
        public static void EffectiveClickEffect()
        {
            canvasObj = GameObject.Find(canvasStr);
            effectObj = canvasObj.transform.Find(effectObjNameStr).gameObject;
            effectObj.SetActive(true);
        }

        public void AddAllEvents()
        {
            // Each call adds new entries, so running AddAllEvents twice makes every handler fire
            // twice.
            AddEventTrigger(this.transform, EventTriggerType.Submit, ClickEvents);
            AddEventTrigger(this.transform, EventTriggerType.PointerEnter, EnterEvents);
            AddEventTrigger(this.transform, EventTriggerType.PointerExit, ExitEvents);
            AddEventTrigger(this.transform, EventTriggerType.PointerUp, UpEvents);
            AddEventTrigger(this.transform, EventTriggerType.PointerDown, DownEvents);
            AddEventTrigger(this.transform, EventTriggerType.Select, SelectEvent);
            AddEventTrigger(this.transform, EventTriggerType.Deselect, DeselectEvents);
        }
        public void AddEventTrigger(Transform insObject, EventTriggerType eventType, UnityAction<BaseEventData> myFunction)
        {
            // It uses the trigger on this object, or else the first one among its children. If
            // there is neither, it returns and the handler is never registered.
            EventTrigger trigger = insObject.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = insObject.GetComponentInChildren<EventTrigger>();
                if (trigger == null)
                    return;
            }

            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = eventType;
            entry.callback.AddListener(myFunction);
            trigger.triggers.Add(entry);
        }

    }
}
