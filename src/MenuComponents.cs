/*
 * Menu helper components for a Unity UI. One selects the first or last active button or slider
 * under its object shortly after it is enabled. One hides its object after a real-time countdown.
 * Three fill lists of collection buttons (animations, cards, cartoons) from definition lists and
 * the unlock dictionaries in CollectionData. One creates and loads the data singletons and stamps
 * the build version. Two dialog buttons send clicks to the controls menu's overwrite prompt. The
 * grid fillers read CollectionData.instance in their own Awake, so the data bootstrapper must have
 * created it before they run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using XInputDotNetPure;

public class ChildrenButtonSelect : MonoBehaviour
{
    [Header("聚焦在最后一个按钮(默认聚焦第一个)")]
    public bool focusOnTheLast = false;
    [Header("是否聚焦在滑动条上")]
    public bool focusOnSlider = false;

    public Button[] buttonArray;
    public Slider[] sliderArray;
    [Header("延迟时间")]
    public float delayTime = 0.01f;

    /// <summary>
    /// Runs on every enable, so reopening a menu selects a button again each time it is shown.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(FocusOnButton());
    }

    public IEnumerator FocusOnButton()
    {
        // Real-time wait, so focus still lands while Time.timeScale is 0, for example in a pause
        // menu; the short delay lets newly activated children settle before selection.
        yield return new WaitForSecondsRealtime(delayTime);

        if (focusOnSlider)
        {
            // The arrays are rebuilt from the current children on each enable, so any values set
            // in the Inspector are replaced.
            sliderArray = GetComponentsInChildren<Slider>();
            if (sliderArray.Length > 0)
            {
                if (!focusOnTheLast)
                {
                    sliderArray[0].Select();
                }
                else
                {
                    sliderArray[sliderArray.Length - 1].Select();
                }
            }
        }
        else
        {
            buttonArray = GetComponentsInChildren<Button>();
            if (buttonArray.Length > 0)
            {
                if (!focusOnTheLast)
                {
                    // Forward scan for the first button whose object is active in the hierarchy;
                    // setting i to Length ends the loop after one Select, like a break.
                    for (int i = 0; i < buttonArray.Length; i++)
                    {
                        if (buttonArray[i].gameObject.activeInHierarchy)
                        {
                            buttonArray[i].Select();

                            i = buttonArray.Length;
                        }
                    }
                }
                else
                {
                    // Mirror of the forward scan: walks from the end, and i = -1 stops after the
                    // last active button is selected.
                    for (int i = buttonArray.Length - 1; i >= 0; i--)
                    {
                        if (buttonArray[i].gameObject.activeInHierarchy)
                        {
                            buttonArray[i].Select();

                            i = -1;
                        }
                    }
                }
            }
        }
    }
}

public class CloseSelfInTime : MonoBehaviour
{
    public float time;
    /// <summary>
    /// Working countdown; time keeps the configured length so each enable starts a fresh count.
    /// </summary>
    private float mTime;

    private void OnEnable()
    {
        mTime = time;
    }

    void Update()
    {
        // Unscaled time makes the countdown ignore pauses; with time = 2 the object hides after
        // about two real seconds, and with time <= 0 it hides on the first Update.
        if (mTime > 0)
        {
            mTime -= Time.unscaledDeltaTime;
        }
        else
        {
            // Once the object is inactive, Update no longer runs, so the countdown stays finished
            // until the next OnEnable resets it.
            gameObject.SetActive(false);
        }
    }
}

public class InitAnimations : MonoBehaviour
{
    private AnimationsInfos[] AnimationsInfosArray;
    public Transform parentAnimations;

    private Button[] animationButtons;

    private MoveScrollbar moveScrollbar;

    private void Awake()
    {
        moveScrollbar = GetComponent<MoveScrollbar>();

        InitAnimation();
    }

    /// <summary>
    /// Button i shows definition i, so the child button order under parentAnimations must follow
    /// the definition list order. Buttons without a matching entry in CollectionData keep a blank
    /// label and their prefab look.
    /// </summary>
    public void InitAnimation()
    {
        AnimationsInfosArray = Collections.mAnimationDefinition.animations.ToArray();

        animationButtons = parentAnimations.GetComponentsInChildren<Button>();

        for (int j = 0; j < animationButtons.Length; j++)
        {
            // Labels are cleared first, so entries that are not in the dictionary show no text.
            animationButtons[j].GetComponentInChildren<Text>().text = string.Empty;
        }

        // For each saved title, the whole definition list is scanned; every definition with that
        // title is applied, not just the first.
        foreach (KeyValuePair<string, bool> keyValuePair in CollectionData.instance.animations)
        {
            for (int i = 0; i < AnimationsInfosArray.Length; i++)
            {
                if (AnimationsInfosArray[i].title == keyValuePair.Key)
                {
                    // A definition beyond the last button is skipped. For example, with 10
                    // definitions and 8 buttons, matches at index 8 or 9 show nothing.
                    if (i > animationButtons.Length - 1)
                    {
                        continue;
                    }

                    Image thisImage = animationButtons[i].GetComponent<Image>();
                    thisImage.color = Color.white;
                    thisImage.sprite = AnimationsInfosArray[i].sprite;
                    animationButtons[i].GetComponentInChildren<I18NUI>().setText(AnimationsInfosArray[i].title);

                    thisImage.type = Image.Type.Simple;
                    thisImage.preserveAspect = true;

                    // A fresh ColorBlock leaves unset fields at zero; colorMultiplier must be 1,
                    // or every tint would be multiplied to black.
                    UnityEngine.UI.ColorBlock colorBlock = new UnityEngine.UI.ColorBlock();
                    colorBlock.normalColor = Color.gray;
                    colorBlock.highlightedColor = Color.white;
                    colorBlock.pressedColor = Color.gray;
                    colorBlock.disabledColor = Color.gray;
                    colorBlock.colorMultiplier = 1f;
                    animationButtons[i].colors = colorBlock;

                    // A false value turns on the RedPoint child. Nothing here turns it off, so
                    // clearing it depends on other code or a reload of the button object.
                    if (!keyValuePair.Value)
                    {
                        animationButtons[i].transform.Find("RedPoint").gameObject.SetActive(true);
                    }
                }
            }
        }
    }
}

public class InitArchiveFiles : MonoBehaviour
{
    [Header("控制主菜单的脚本")]
    public MainMenuController mainMenuController;
    public InitCollectionsWindow initCollectionsWindow;
    public OptionsController_Game optionsController_Game;

    public Text versionNumberText;

    /// <summary>
    /// Singletons are created only if missing, so returning to this scene keeps the data already in
    /// memory.
    /// </summary>
    void Awake()
    {
        InitData();

        InitHandleData();

        InitCollectionData();

        InitConfigData();

        InitLocalConfigData();

        // The flag allows the saved files to be read only once. It is cleared afterwards, so later
        // loads of this scene do not overwrite in-memory data with file contents.
        if (HandleData.instance.canReadFileToData)
        {
            HandleData.instance.ReadFileToCollectionData();
            HandleData.instance.ReadFileToConfigData();
            HandleData.instance.ReadFileToLocalConfigData();

            HandleData.instance.canReadFileToData = false;
        }
    }

    /// <summary>
    /// Runs after every Awake in the scene, so the collection windows are rebuilt from the data
    /// that was just loaded.
    /// </summary>
    void Start()
    {
        initCollectionsWindow.InitCartoons();
        initCollectionsWindow.InitAnimations();
        initCollectionsWindow.InitCards();

        optionsController_Game.game_setDefaults();
        MenuManager.instance.IntiLanguage(ConfigData.instance.languageSerialNumber);

        // The trimmed build version is written into every data object and saved, so the files
        // always carry the running build's number.
        string newNumber = BuildSettingsLoader.Version.Trim();
        InitVersionNumber(newNumber);
        versionNumberText.text = newNumber;
    }

    public void InitData()
    {
        if (Data.instance == null)
        {
            Data.instance = new Data();
        }
    }

    public void InitHandleData()
    {
        if (HandleData.instance == null)
        {
            HandleData.instance = new HandleData();
        }
    }

    public void InitCollectionData()
    {
        if (CollectionData.instance == null)
        {
            CollectionData.instance = new CollectionData();
        }
    }

    public void InitConfigData()
    {
        if (ConfigData.instance == null)
        {
            ConfigData.instance = new ConfigData();
        }
    }

    public void InitLocalConfigData()
    {
        if (LocalConfigData.instance == null)
        {
            LocalConfigData.instance = new LocalConfigData();
        }
    }

    public void InitVersionNumber(string buildSettingVersionNumber)
    {
        Data.instance.versionNumber = buildSettingVersionNumber;
        ConfigData.instance.versionNumber = buildSettingVersionNumber;
        CollectionData.instance.versionNumber = buildSettingVersionNumber;
        LocalConfigData.instance.versionNumber = buildSettingVersionNumber;

        // The scene name is copied before the saves, so it is stored together with the three data
        // files.
        HandleData.instance.sceneName = Data.instance.currentScene;
        HandleData.instance.SaveConfigDataAsFile();
        HandleData.instance.SaveCollectionDataAsFile();
        HandleData.instance.SaveLocalConfigDataAsFile();
    }
}

public class InitCards : MonoBehaviour
{
    private CardInfos[] CardInfosArray;
    public Transform parentCards;

    private Button[] cardButtons;

    private MoveScrollbar moveScrollbar;

    private void Awake()
    {
        moveScrollbar = GetComponent<MoveScrollbar>();

        InitCard();
    }

    /// <summary>
    /// Same index-matched fill as the animation list. In addition, each matched card's "Content"
    /// child text is set to the card description.
    /// </summary>
    public void InitCard()
    {
        CardInfosArray = Collections.mCardsDefinition.cards.ToArray();

        cardButtons = parentCards.GetComponentsInChildren<Button>();

        for (int j = 0; j < cardButtons.Length; j++)
        {
            cardButtons[j].GetComponentInChildren<Text>().text = string.Empty;
        }

        foreach (KeyValuePair<string, bool> keyValuePair in CollectionData.instance.cards)
        {
            for (int i = 0; i < CardInfosArray.Length; i++)
            {
                if (CardInfosArray[i].title == keyValuePair.Key)
                {
                    if (i > cardButtons.Length - 1)
                    {
                        continue;
                    }

                    Image thisImage = cardButtons[i].GetComponent<Image>();
                    thisImage.color = Color.white;
                    thisImage.sprite = CardInfosArray[i].sprite;
                    cardButtons[i].GetComponentInChildren<I18NUI>().setText(CardInfosArray[i].title);
                    // Find returns null if the button has no "Content" child, and the following
                    // GetComponent call would then throw.
                    thisImage.transform.Find("Content").GetComponent<Text>().text = CardInfosArray[i].content;

                    thisImage.type = Image.Type.Simple;
                    thisImage.preserveAspect = true;

                    UnityEngine.UI.ColorBlock colorBlock = new UnityEngine.UI.ColorBlock();
                    colorBlock.normalColor = Color.gray;
                    colorBlock.highlightedColor = Color.white;
                    colorBlock.pressedColor = Color.gray;
                    colorBlock.disabledColor = Color.gray;
                    colorBlock.colorMultiplier = 1f;
                    cardButtons[i].colors = colorBlock;

                    if (!keyValuePair.Value)
                    {
                        cardButtons[i].transform.Find("RedPoint").gameObject.SetActive(true);
                    }
                }
            }
        }
    }
}

public class InitCartoons : MonoBehaviour
{
    private CartoonInfos[] CartoonInfosArray;
    public Transform parentCartoons;

    private Button[] cartoonButtons;

    private MoveScrollbar moveScrollbar;

    private void Awake()
    {
        moveScrollbar = GetComponent<MoveScrollbar>();

        InitCartoon();
    }

    public void InitCartoon()
    {
        // Cartoon entries come from the treasure box definition rather than a dedicated cartoon
        // list.
        CartoonInfosArray = Collections.mTreasureBoxDefinition.cartoons.ToArray();

        cartoonButtons = parentCartoons.GetComponentsInChildren<Button>();

        for (int j = 0; j < cartoonButtons.Length; j++)
        {
            cartoonButtons[j].GetComponentInChildren<Text>().text = string.Empty;
        }

        foreach (KeyValuePair<string, bool> keyValuePair in CollectionData.instance.cartoons)
        {
            for (int i = 0; i < CartoonInfosArray.Length; i++)
            {
                if (CartoonInfosArray[i].title == keyValuePair.Key)
                {
                    if (i > cartoonButtons.Length - 1)
                    {
                        continue;
                    }

                    Image thisImage = cartoonButtons[i].GetComponent<Image>();
                    thisImage.color = Color.white;
                    thisImage.sprite = CartoonInfosArray[i].sprite;
                    cartoonButtons[i].GetComponentInChildren<I18NUI>().setText(CartoonInfosArray[i].title);
                    thisImage.transform.Find("Content").GetComponent<Text>().text = CartoonInfosArray[i].content;

                    thisImage.type = Image.Type.Simple;
                    thisImage.preserveAspect = true;

                    UnityEngine.UI.ColorBlock colorBlock = new UnityEngine.UI.ColorBlock();
                    colorBlock.normalColor = Color.gray;
                    colorBlock.highlightedColor = Color.white;
                    colorBlock.pressedColor = Color.gray;
                    colorBlock.disabledColor = Color.gray;
                    colorBlock.colorMultiplier = 1f;
                    cartoonButtons[i].colors = colorBlock;

                    if (!keyValuePair.Value)
                    {
                        cartoonButtons[i].transform.Find("RedPoint").gameObject.SetActive(true);
                    }
                }
            }
        }

        // Called only after the buttons are filled, so the scrollbar is set up against the final
        // button contents. This requires a MoveScrollbar on the same object.
        moveScrollbar.InitMoveScrollbar();
    }
}

public class CoverageRemindingNo : RebindDialogButtonParent
{
    [HideInInspector]
    public Button button;

    /// <summary>
    /// Base setup runs first, then the shared events are added, then the click listeners. The No
    /// handler runs before the click effect.
    /// </summary>
    public override void Start()
    {
        base.Start();

        AddAllEvents();

        button = GetComponent<Button>();
        button.onClick.AddListener(eIU_ControlsMenu.No_CloseCoverageReminding);
        button.onClick.AddListener(ButtonsParentClass.EffectiveClickEffect);
    }

    public override void Update()
    {
        base.Update();

        // While MenuManager.canCancel is true, the dialog closes as No on every frame, so a cancel
        // input works the same as clicking this button.
        if (MenuManager.canCancel)
        {
            ButtonsParentClass.EffectiveClickEffect();
            eIU_ControlsMenu.No_CloseCoverageReminding();
        }
    }
}

public class CoverageRemindingYes : RebindDialogButtonParent
{
    [HideInInspector]
    public Button button;

    /// <summary>
    /// The listener order here is the reverse of the No button: the click effect plays first, then
    /// the Yes handler closes the prompt.
    /// </summary>
    public override void Start()
    {
        base.Start();

        AddAllEvents();

        button = GetComponent<Button>();
        button.onClick.AddListener(ButtonsParentClass.EffectiveClickEffect);
        button.onClick.AddListener(eIU_ControlsMenu.Yes_CloseCoverageReminding);
    }
}
