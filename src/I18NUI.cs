/*
 * Localizes the text of a Unity UI Text or TextMeshPro component on the same object, and runs in
 * edit mode too. The stored text is passed through LanguageManager, sprite tags are rewritten
 * through EasyInputUtility, and font and size are taken from a FontDefinition for the current
 * language. While enabled, each instance sits in a static list, so SetInputDevice can swap TMP
 * sprite assets on all of them. RefreshAll instead walks every loaded scene. refresh skips all
 * work unless it is forced or the language or text changed since the last apply.
 */
using ZenviMex;
using EIU;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class I18NUI : MonoBehaviour {
    public enum ComponentType {
        Null,
        Text,
        TMP
    }
    /// <summary>
    /// OnEnable adds to this list and OnDisable removes from it, so only enabled instances are in
    /// it.
    /// </summary>
    private static List<I18NUI> activeInstances = new List<I18NUI>();

    /// <summary>
    /// Matches sprite tags whose name is ASCII letters and digits, for example &lt;sprite
    /// name="RightStick"&gt;; the doubled quotes are a single quote in a verbatim string.
    /// </summary>
    private const string spritePattern = @"<sprite\sname=""[A-Za-z0-9]+"">";
    private const string strRightBumperButton = @"<sprite name=""RightBumperButton"">";
    private const string strRightStick = @"<sprite name=""RightStick"">";

    private const string strRightBumperButtonMobile = @"虚拟摇杆外侧";
    private const string strRightStickMobile = @"屏幕右侧";

    private bool useCustomText = false;


    /// <summary>
    /// Holds the text before translation; refresh passes it to Get.
    /// </summary>
    [SerializeField]
    [TextArea]
    string text = string.Empty;
    /// <summary>
    /// Holds the text most recently applied by refresh; setText and refresh compare against it to
    /// skip redundant work.
    /// </summary>
    string lastText = string.Empty;
    public bool hasInputSprites;

    private HardInputManager.InputDevice inputDevice;

    string realText;
    SystemLanguage language;
    public FontDefinition fontDefinition;
    /// <summary>
    /// Holds the unscaled base size, so repeated refreshes never compound the language scaling.
    /// </summary>
    private float originalFontSize;

    Text textComponent;
    TMP_Text tmp;
    ComponentType type;

    private MatchEvaluator evaluator = new MatchEvaluator(Interpreter);

    public delegate void OnRealTextChangeDelegate(I18NUI comp, string realText);
    public OnRealTextChangeDelegate OnRealTextChange;

    public static string Get(string text) {
        return LanguageManager.inst.GetValue(text);
    }

    /// <summary>
    /// GetComponentsInChildren(true) also reaches inactive objects, which activeInstances never
    /// holds. Each one is force-refreshed before the GC.Collect call.
    /// </summary>
    public static void RefreshAll() {
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++) {
            UnityEngine.SceneManagement.Scene scene = UnityEngine.SceneManagement.SceneManager.GetSceneAt(i);
            GameObject[] objects = scene.GetRootGameObjects();
            foreach (GameObject obj in objects) {
                I18NUI[] texts = obj.GetComponentsInChildren<I18NUI>(true);
                foreach (I18NUI text in texts) {
                    text.refresh(true);
                }
            }
        }
        System.GC.Collect();
    }

    /// <summary>
    /// Only enabled instances are reached.
    /// </summary>
    public static void SetInputDevice(HardInputManager.InputDevice device) {
        for (int i = 0; i < activeInstances.Count; i++) {
            activeInstances[i].setInputDevice(device);
        }
    }
    /// <summary>
    /// Only NS, PS and XBox count as joysticks; any other device returns false.
    /// </summary>
    public static bool IsJoystick(HardInputManager.InputDevice device) {
        return device == HardInputManager.InputDevice.NS || device == HardInputManager.InputDevice.PS || device == HardInputManager.InputDevice.XBox;
    }


    /// <summary>
    /// Each matched sprite tag is replaced by whatever PromptKey returns for the whole tag text.
    /// </summary>
    public static string Interpreter(Match match) {
        return EasyInputUtility.instance.PromptKey(match.Value);
    }

    private void OnEnable() {
        activeInstances.Add(this);
        // Must run before setInputDevice, which reads type and tmp.
        findComponent();

        if (Application.isPlaying && HardInputManager.instance != null) {
            setInputDevice(HardInputManager.instance.currentInputDevice);
        }
    }

    private void OnDisable() {
        activeInstances.Remove(this);
    }

    public void setInputDevice(HardInputManager.InputDevice device) {
        if (type != ComponentType.TMP) return;
        // The flag is set from the current sprite asset before the same-device check, so it holds
        // even when that check returns early.
        if (GameUI.instance.inputAssets.Contains(tmp.spriteAsset)) {
            hasInputSprites = true;
        }

        if (inputDevice == device) return;

        if (hasInputSprites) {
            if (GameUI.instance.inputAssets.getAsset(device) != null) {
                tmp.spriteAsset = GameUI.instance.inputAssets.getAsset(device);
            }

            // Moving between two joystick devices only swaps the sprite asset. Any change that
            // involves a non-joystick device also re-runs refresh(true), so the sprite tags are
            // resolved again.
            if (!(IsJoystick(inputDevice) && IsJoystick(device))) {
                refresh(true);
            }
        }



        // This is set even when there are no input sprites, so a later call with the same device
        // returns early.
        inputDevice = device;
    }

    // Use this for initialization
    void Start() {
        refresh();
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so the component's
    /// current text becomes the stored text.
    /// </summary>
    private void Reset() {
        initDefaultText();
    }

    void findComponent() {
        // Once either component is found, this returns early. Text wins over TMP_Text when both
        // are present.
        if (textComponent != null || tmp != null) return;

        textComponent = GetComponent<Text>();
        if (textComponent != null) {
            type = ComponentType.Text;
        } else {
            tmp = GetComponent<TMP_Text>();
            if (tmp != null) {
                type = ComponentType.TMP;
            } else {
                type = ComponentType.Null;
            }
        }

        // The first size is captured only while the field is still zero, and later calls keep it.
        // For a Null type it stays zero.
        if (originalFontSize == 0) {
            switch (type) {
                case ComponentType.Text:
                    originalFontSize = textComponent.fontSize;
                    break;
                case ComponentType.TMP:
                    originalFontSize = tmp.fontSize;
                    break;
            }
        }
    }

    void initDefaultText() {
        if (useCustomText) return;
        copyTextFromTarget();
    }



    public void copyTextFromTarget() {
        findComponent();
        switch (type) {
            case ComponentType.Text:
                text = textComponent.text;
                break;
            case ComponentType.TMP:
                text = tmp.text;
                break;
        }
    }

    public void setText(string newText) {
        // Compares with the last applied text, not with the stored text. For example,
        // setText(null) with lastText empty gets past this check, text becomes empty, and refresh
        // then skips the update unless the language changed.
        if (lastText.Equals(newText)) return;

        if (string.IsNullOrEmpty(newText)) {
            text = string.Empty;
        } else {
            text = newText;
        }

        refresh();
    }

    public void refresh(bool forceRefresh = false) {
        if (!forceRefresh && language == LanguageManager.inst.currentLanguage && text.Equals(lastText)) return;

        findComponent();

        realText = Get(text);
        // Recomputed from the translated text, which overrides what setInputDevice set.
        hasInputSprites = System.Text.RegularExpressions.Regex.IsMatch(realText, spritePattern);
        if (hasInputSprites) {
            realText = System.Text.RegularExpressions.Regex.Replace(realText, spritePattern, evaluator);
        }

        SystemLanguage nextLang = LanguageManager.inst.currentLanguage;

        // Falls back to a default definition created on first need when none is assigned.
        if (fontDefinition == null) fontDefinition = FontDefinition.Default();

        // The original size is unscaled, so the next language's own scale applies to it, for
        // example originalFontSize 20 at scale 1.2 gives 24.
        int newFontSize = Convert.ToInt32(originalFontSize * fontDefinition.getRelativeScale(SystemLanguage.Unknown, nextLang));

        // For the Null type nothing is applied, but the callback still fires and the fields below
        // still update.
        switch (type) {
            case ComponentType.Text:
                textComponent.fontSize = newFontSize;
                textComponent.font = fontDefinition.getFontForLanguage(nextLang);
                textComponent.text = realText;
                break;
            case ComponentType.TMP:
                tmp.fontSize = newFontSize;
                tmp.font = fontDefinition.getTMPFontForLanguage(nextLang);
                tmp.text = realText;
                break;
        }

        if (OnRealTextChange != null) {
            OnRealTextChange(this, realText);
        }
        // Updated only after the new text is applied, so the next refresh can tell a language
        // change.
        language = nextLang;
        lastText = text;
    }
}
