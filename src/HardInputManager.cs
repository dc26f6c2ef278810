/*
 * A singleton MonoBehaviour that lives only in the "Director" scene, registers a table of named
 * input keys in Start, and answers axis and button queries for them. Each query tries
 * EasyInputUtility first and falls back to Rewired player 0 when the Axes flag is set. Each Update
 * decides whether gameplay is running from the pause and menu objects, then picks the current
 * device: touch, then a controller flagged by the last successful Rewired query, then keyboard and
 * mouse. A Rewired hit calls updateInputIndex, which raises the controller flag and identifies the
 * pad through Steam Input types or the Rewired controller name. Cursor texture, clipping and
 * GraphicRaycaster enabling change together, and window focus toggles clipping and the IME.
 */
using EIU;
using Rewired;
using GartaLio.ObmeLio;
using GartaLio.ObmeLio.Shared;
using Steamworks;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using XInputDotNetPure;

//需要bind的键
public class HardInputManager : MonoBehaviour
{
    //以当前键盘鼠标的状态，为切换依据
    public enum InputDevice
    {
        None,
        KBMouse,
        XBox,
        PS,
        NS,
        Touch
    }

    /// <summary>
    /// Starts as KBMouse in Awake. It becomes Touch or KBMouse in the per-frame device check, or
    /// the identified pad type in updateInputIndex. None is used only as the "Steam gave no answer"
    /// marker inside updateInputIndex.
    /// </summary>
    public InputDevice currentInputDevice;

    //仅自动判断手柄按键映射
    public InputDevice currentJoystickMapping;

    private const string INPUT_MAP_PS = "DUALSHOCK4";
    private const string INPUT_MAP_NS = "SWITCH_PRO";

    //d光是这样判断不了手柄按键的绘制，我们要看当前连接的手柄是PS的还是XB的
    private const string INPUT_NAME_PS = "DualShock";
    /// <summary>
    /// The controller name is tested against these substrings in the order PS, NS, Touch, so a name
    /// containing both the PS and NS strings maps to PS.
    /// </summary>
    private const string INPUT_NAME_NS = "Nintendo";
    private const string INPUT_NAME_TOUCH = "Touch";

    /// <summary>
    /// isTouchInput reports touch only when the last active Rewired custom controller has this
    /// sourceControllerId.
    /// </summary>
    private const int TOUCH_CONTROLLER_ID = 1;

    /// <summary>
    /// Set by the Rewired connect and disconnect events. It forces the next updateInputIndex to
    /// identify the device again even when the index is unchanged, and is cleared there.
    /// </summary>
    private bool isJoystickChanged = false;
    //混合输入的索引
    //-1:使用键盘鼠标输入
    //0~99:使用Joystick输入
    //100~199:使用Controller输入
    public int bridgedInputIndex = -1;

    //SteamController
    ControllerHandle_t[] _handles = new ControllerHandle_t[16];
    /// <summary>
    /// Rebuilt on every Steam check in updateInputIndex, with one entry per connected Steam handle
    /// in handle order, and read at position newIndex. The capacity of 4 is only an initial size.
    /// </summary>
    List<ESteamInputType> _steamJoystickTypes = new List<ESteamInputType>(4);
    /// <summary>
    /// Assigned only at the end of Start. isTouchInput, the bridged queries and updateInputIndex
    /// all dereference it, so they need Start to have run first.
    /// </summary>
    Rewired.Player player;

    // Singleton
    public static HardInputManager instance
    {
        // Lazily searches the loaded scenes when nothing is cached. Awake caches the
        // Director-scene copy directly.
        get
        {
            // 如果mInstance为空就找一下 
            if (mInstance == null)
                mInstance = UnityEngine.Object.FindObjectOfType<HardInputManager>();
            return mInstance;
        }
    }
    private static HardInputManager mInstance;

    public enum InputPlatform
    {
        Mac,
        Window,
    }
    //平台
    public InputPlatform inputPlatform;

    /// <summary>
    /// Each value is a distinct bit so the values can be combined. In this class only Axes is
    /// tested, and it enables the Rewired fallback in getAxis and checkKey.
    /// </summary>
    [System.Flags]
    public enum InputType
    {
        Joystick_XBox = 0x0001,
        KeyboardCode = 0x0002,
        Mouse = 0x0004,
        Axes = 0x0008,
    }

    /// <summary>
    /// All four flags are on by default, so the Rewired fallback is active unless something clears
    /// Axes.
    /// </summary>
    [HideInInspector]
    public InputType inputType = InputType.Joystick_XBox | InputType.KeyboardCode | InputType.Mouse | InputType.Axes;


    /// <summary>
    /// Destroy is deferred to the end of the frame, so a copy outside "Director" still runs the
    /// rest of Awake. Only the Director copy becomes mInstance.
    /// </summary>
    private void Awake()
    {

        if (this.gameObject.scene.name != "Director")
        {
            GameObject.Destroy(gameObject);
        }
        else
        {
            mInstance = this;
        }
        // Keyboard and mouse is assumed until an input check says otherwise.
        currentInputDevice = InputDevice.KBMouse;
    }

    private bool mPressDownFlag;
    /// <summary>
    /// Both are located in Start under GameUI/GameCanvas, and their active state decides isPlaying
    /// in Update.
    /// </summary>
    GameObject pauseMenu;
    GameObject menuObj;
    /// <summary>
    /// When true, isPlaying is forced false whatever the menus show.
    /// </summary>
    public bool isUIScene = false;
    /// <summary>
    /// True only while gameplay runs. It hides the cursor on every device check, turns ShowCursor
    /// into a hide, and decides whether focus gain starts cursor clipping.
    /// </summary>
    private bool isPlaying = false;
    /// <summary>
    /// Requires a "GameUI" object with a GameCanvas child holding "PauseMenu" and a "Menu" child. A
    /// missing one makes Find return null and the chained .transform or .gameObject throw, which
    /// stops the rest of Start.
    /// </summary>
    void Start()
    {
        GameObject gameUI = GameObject.Find("GameUI");
        var gameCanvas = gameUI.transform.Find("GameCanvas").gameObject;
        this.pauseMenu = gameCanvas.transform.Find("PauseMenu").gameObject;
        // menuStr is a field initializer, so it is already set when Start runs.
        this.menuObj = gameCanvas.transform.Find(menuStr).gameObject;
        this.mPressDownFlag = false;

        {
            // Each block builds one InputKey and stores it under its inputName. addInputKey
            // overwrites by name, so every inputName here must stay distinct or a later block
            // silently replaces an earlier one.
            var inputKey = new InputKey();
            inputKey.inputName = leftStickXAxis;
            inputKey.joystickAxesMacName = leftStickXAxis;
            inputKey.joystickAxesWindowName = leftStickXAxis;
            inputKey.rhoAxis = CJoystick.Axis.LH;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = leftStickYAxis;
            inputKey.joystickAxesMacName = leftStickYAxis;
            inputKey.joystickAxesWindowName = leftStickYAxis;
            inputKey.rhoAxis = CJoystick.Axis.LV;
            this.addInputKey(inputKey);
        }
        {
            // Unlike the left stick, the right stick reads differently named axes on Mac and
            // Windows.
            var inputKey = new InputKey();
            inputKey.inputName = rightStickXAxis;
            inputKey.joystickAxesMacName = "RightStickXAxisMac";
            inputKey.joystickAxesWindowName = "RightStickXAxisWin";
            inputKey.rhoAxis = CJoystick.Axis.RH;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = rightStickYAxis;
            inputKey.joystickAxesMacName = "RightStickYAxisMac";
            inputKey.joystickAxesWindowName = "RightStickYAxisWin";
            inputKey.rhoAxis = CJoystick.Axis.RV;
            this.addInputKey(inputKey);
        }



        {
            // Triggers also carry a keyboard axis name, which the left and right sticks do not.
            var inputKey = new InputKey();
            inputKey.inputName = leftTriggerAxis;
            inputKey.keyboardAxesName = "LeftTriggerAxis";
            inputKey.joystickAxesMacName = "LeftTriggerAxisMac";
            inputKey.joystickAxesWindowName = "LeftTriggerAxisWin";
            inputKey.rhoAxis = CJoystick.Axis.L2;
            this.addInputKey(inputKey);
        }

        {
            var inputKey = new InputKey();
            inputKey.inputName = rightTriggerAxis;
            inputKey.keyboardAxesName = "RightTriggerAxis";
            inputKey.joystickAxesMacName = "RightTriggerAxisMac";
            inputKey.joystickAxesWindowName = "RightTriggerAxisWin";
            inputKey.rhoAxis = CJoystick.Axis.R2;
            this.addInputKey(inputKey);
        }


        {
            var inputKey = new InputKey();
            // On Windows the D-pad is two axes with only a Windows name. On Mac it is four
            // separate entries with only a Mac name each.
            inputKey.inputName = "DPadXAxisWin";
            inputKey.joystickAxesWindowName = "DPadXAxisWin";
            inputKey.rhoAxis = CJoystick.Axis.DPADH;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "DPadYAxisWin";
            inputKey.joystickAxesWindowName = "DPadYAxisWin";
            inputKey.rhoAxis = CJoystick.Axis.DPADV;
            this.addInputKey(inputKey);
        }

        {
            var inputKey = new InputKey();
            inputKey.inputName = "DPadUpMac";
            inputKey.joystickAxesMacName = "DPadUpMac";
            inputKey.rhoAxis = CJoystick.Axis.DPAD_UP;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "DPadDownMac";
            inputKey.joystickAxesMacName = "DPadDownMac";
            inputKey.rhoAxis = CJoystick.Axis.DPAD_DOWN;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "DPadLeftMac";
            inputKey.joystickAxesMacName = "DPadLeftMac";
            inputKey.rhoAxis = CJoystick.Axis.DPAD_LEFT;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "DPadRightMac";
            inputKey.joystickAxesMacName = "DPadRightMac";
            inputKey.rhoAxis = CJoystick.Axis.DPAD_RIGHT;
            this.addInputKey(inputKey);
        }



        {
            // From here the face and system buttons carry keyboard, Mac and Windows names.
            var inputKey = new InputKey();
            inputKey.inputName = "StartButton";
            inputKey.keyboardAxesName = "StartButton";
            inputKey.joystickAxesMacName = "StartButtonMac";
            inputKey.joystickAxesWindowName = "StartButtonWin";
            inputKey.rhoAxis = CJoystick.Axis.START;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "BackButton";
            inputKey.keyboardAxesName = "BackButton";
            inputKey.joystickAxesMacName = "BackButtonMac";
            inputKey.joystickAxesWindowName = "BackButtonWin";
            inputKey.rhoAxis = CJoystick.Axis.SELECT;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "AButton";
            inputKey.keyboardAxesName = "AButton";
            inputKey.joystickAxesMacName = "AButtonMac";
            inputKey.joystickAxesWindowName = "AButtonWin";
            inputKey.rhoAxis = CJoystick.Axis.BTN1;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "BButton";
            inputKey.keyboardAxesName = "BButton";
            inputKey.joystickAxesMacName = "BButtonMac";
            inputKey.joystickAxesWindowName = "BButtonWin";
            inputKey.rhoAxis = CJoystick.Axis.BTN2;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "XButton";
            inputKey.keyboardAxesName = "XButton";
            inputKey.joystickAxesMacName = "XButtonMac";
            inputKey.joystickAxesWindowName = "XButtonWin";
            inputKey.rhoAxis = CJoystick.Axis.BTN3;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "YButton";
            inputKey.keyboardAxesName = "YButton";
            inputKey.joystickAxesMacName = "YButtonMac";
            inputKey.joystickAxesWindowName = "YButtonWin";
            inputKey.rhoAxis = CJoystick.Axis.BTN4;
            this.addInputKey(inputKey);
        }

        {
            // Stick clicks get no keyboard name.
            var inputKey = new InputKey();
            inputKey.inputName = "LeftStickButton";
            inputKey.joystickAxesMacName = "LeftStickButtonMac";
            inputKey.joystickAxesWindowName = "LeftStickButtonWin";
            inputKey.rhoAxis = CJoystick.Axis.L3;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "RightStickButton";
            inputKey.joystickAxesMacName = "RightStickButtonMac";
            inputKey.joystickAxesWindowName = "RightStickButtonWin";
            inputKey.rhoAxis = CJoystick.Axis.R3;
            this.addInputKey(inputKey);
        }

        {
            var inputKey = new InputKey();
            inputKey.inputName = "LeftBumperButton";
            inputKey.keyboardAxesName = "LeftBumperButton";
            inputKey.joystickAxesMacName = "LeftBumperButtonMac";
            inputKey.joystickAxesWindowName = "LeftBumperButtonWin";
            inputKey.rhoAxis = CJoystick.Axis.L1;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "RightBumperButton";
            inputKey.keyboardAxesName = "RightBumperButton";
            inputKey.joystickAxesMacName = "RightBumperButtonMac";
            inputKey.joystickAxesWindowName = "RightBumperButtonWin";
            inputKey.rhoAxis = CJoystick.Axis.R1;
            this.addInputKey(inputKey);
        }

        {
            // The menu navigation axes reuse the DPADH and DPADV bindings. The device check reads
            // them to hide the cursor during menu navigation.
            var inputKey = new InputKey();
            inputKey.inputName = leftStickXAxis_Menu;
            inputKey.joystickAxesMacName = leftStickXAxis_Menu;
            inputKey.joystickAxesWindowName = leftStickXAxis_Menu;
            inputKey.rhoAxis = CJoystick.Axis.DPADH;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = leftStickYAxis_Menu;
            inputKey.joystickAxesMacName = leftStickYAxis_Menu;
            inputKey.joystickAxesWindowName = leftStickYAxis_Menu;
            inputKey.rhoAxis = CJoystick.Axis.DPADV;
            this.addInputKey(inputKey);
        }

        {
            // Submit and Cancel reuse BTN1 and BTN2, the same bindings as AButton and BButton.
            var inputKey = new InputKey();
            inputKey.inputName = "Submit";
            inputKey.keyboardAxesName = "Submit";
            inputKey.joystickAxesMacName = "SubmitMac";
            inputKey.joystickAxesWindowName = "SubmitWin";
            inputKey.rhoAxis = CJoystick.Axis.BTN1;
            this.addInputKey(inputKey);
        }
        {
            var inputKey = new InputKey();
            inputKey.inputName = "Cancel";
            inputKey.keyboardAxesName = "Cancel";
            inputKey.joystickAxesMacName = "CancelMac";
            inputKey.joystickAxesWindowName = "CancelWin";
            inputKey.rhoAxis = CJoystick.Axis.BTN2;
            this.addInputKey(inputKey);
        }

        
        // Must run before any CloseCursor or ShowCursor, because both loop over the raycasters
        // array. Raycasters start enabled because isCursorVisible starts true, matching the
        // visible texture set next.
        registerRaycasters();
        toggleCursorTexture(true);

        // Connect and disconnect are handled the same way: both only mark that the joystick set
        // changed.
        ReInput.ControllerConnectedEvent += OnControllerChanged;
        ReInput.ControllerDisconnectedEvent += OnControllerChanged;
        player = ReInput.players.GetPlayer(0);

        midScreenPos = new Vector2(Screen.width / 2, Screen.height / 2);
    }

    /// <summary>
    /// Called on focus gain. Clipping starts only during gameplay, while the IME is turned off in
    /// every case.
    /// </summary>
    void captureInput()
    {
        if (isPlaying)
        {
            UnityClipCursor.StartClipping();
        }
        Win32Help.SetImeEnable(false);
    }

    /// <summary>
    /// Called on focus loss and on destroy, so clipping is stopped and the IME restored whenever
    /// the window is left.
    /// </summary>
    void releaseInput()
    {
        UnityClipCursor.StopClipping();
        Win32Help.SetImeEnable(true);
    }

    private string mainMenuSceneName = "SkyWalkerMainMenu";

    /// <summary>
    /// These names are keys into mKeyMaps and are also the names passed to EasyInputUtility and
    /// Rewired.
    /// </summary>
    private string leftStickXAxis_Menu = "LeftStickXAxis_Menu";
    private string leftStickYAxis_Menu = "LeftStickYAxis_Menu";

    /// <summary>
    /// Read straight from Unity's Input.GetAxis, not through mKeyMaps, so they ignore rDisableInput
    /// and the Rewired fallback.
    /// </summary>
    private string mouse_X = "Mouse X";
    private string mouse_Y = "Mouse Y";

    private string leftStickXAxis = "LeftStickXAxis";
    private string leftStickYAxis = "LeftStickYAxis";

    private string rightStickXAxis = "RightStickXAxis";
    private string rightStickYAxis = "RightStickYAxis";
    private string leftTriggerAxis = "LeftTriggerAxis";
    private string rightTriggerAxis = "RightTriggerAxis";
    private string rightStickValue = "rightStickValue";


    /// <summary>
    /// Hiding swaps in cursorTextureHidden instead of changing Cursor.visible. Both textures are
    /// drawn in software with the hotspot at the top-left corner.
    /// </summary>
    void toggleCursorTexture(bool show)
    {
        if (show)
        {
            Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.ForceSoftware);
        }
        else
        {
            Cursor.SetCursor(cursorTextureHidden, Vector2.zero, CursorMode.ForceSoftware);
        }
    }


    void SetCursorState(CursorLockMode wantedMode)
    {
    }


    void OnGUI()
    {
    }

    string currentScene;
    private string menuStr = "Menu";
    /// <summary>
    /// Example: pause menu active gives false. Both menus inactive gives true. Menu inactive with
    /// pause menu null also gives true. If both objects are null, neither branch assigns, and
    /// isPlaying keeps its previous value.
    /// </summary>
    void Update()
    {
        currentScene = SceneManager.GetActiveScene().name;
        if (isUIScene)
        {
            this.isPlaying = false;
        }
        else if ((this.pauseMenu != null && this.pauseMenu.gameObject.activeSelf) || 
            (this.menuObj != null && this.menuObj.activeSelf))
        {
            this.isPlaying = false;
        }
        else
        {
            if (!isUIScene)
            {
                if ((this.pauseMenu != null && !this.pauseMenu.gameObject.activeSelf) ||
                    (this.menuObj != null && !this.menuObj.activeSelf))
                {
                    this.isPlaying = true;
                }
            }
        }

        // Runs after isPlaying is updated, so the device check sees this frame's gameplay state.
        JudgingTheCurrentInputDevice();
    }

    /// <summary>
    /// The checks run in a fixed priority, touch, then controller, then keyboard and mouse, and the
    /// first match returns. noInput is set only when none match. While the window is unfocused
    /// nothing changes, including noInput and the cursor.
    /// </summary>
    public void JudgingTheCurrentInputDevice()
    {
        if (!Application.isFocused)
        {
            return;
        }

        // During gameplay the cursor is hidden on every check, whichever device is active.
        if (this.isPlaying)
        {
            CloseCursor();
        }

        //当前输入设备的判断逻辑
        if (isTouchInput())
        {
            currentInputDevice = InputDevice.Touch;
            CloseCursor();
            noInput = false;
            return;
        }

        // The flag is set by a Rewired hit during some script's getAxis or getKey call. This
        // branch does not touch currentInputDevice, which updateInputIndex already set.
        if (isControlerInput())
        {
            CloseCursor();
            noInput = false;
            return;
        }

        if (isMouseKeyboard())
        {
            // -1 is the keyboard-and-mouse value of bridgedInputIndex.
            this.bridgedInputIndex = -1;

            currentInputDevice = InputDevice.KBMouse;

            // These getAxis calls can themselves reach updateInputIndex through the Rewired
            // fallback and flag controller input for the next frame. They return 0 while
            // rDisableInput is set.
            if (
                HardInputManager.instance.getAxis(leftStickXAxis_Menu) != 0 ||
                HardInputManager.instance.getAxis(leftStickYAxis_Menu) != 0
                )
            {
                this.CloseCursor();
            }

            // This runs after the navigation check, so if both happen in one frame the mouse wins
            // and the cursor is shown. During gameplay ShowCursor hides it instead.
            if (Input.GetAxis(mouse_X) != 0 || Input.GetAxis(mouse_Y) != 0)
            {
                this.ShowCursor();
            }

            noInput = false;
            return;
        }

        // True only for a focused frame in which none of the three device checks matched.
        noInput = true;
    }

    //游戏里有多少射线检测器呢
    private GraphicRaycaster[] raycasters;
    /// <summary>
    /// Takes a snapshot of the GraphicRaycasters present at call time, so raycasters created later
    /// are not toggled. Setting enabled to the current visibility keeps UI clicks off while the
    /// cursor is hidden. It is public so it can be called again after a scene change.
    /// </summary>
    public void registerRaycasters()
    {
        raycasters = GameObject.FindObjectsOfType<GraphicRaycaster>();
        for (int i = 0; i < raycasters.Length; ++i)
        {
            // Destroyed Unity objects compare equal to null, so stale entries are skipped here and
            // in the cursor methods.
            if (raycasters[i] == null) continue;
            //每开始一个场景，该标识位必须被重置
            raycasters[i].enabled = isCursorVisible;
        }
    }

    /// <summary>
    /// Starts true, matching the texture set in Start. CloseCursor and ShowCursor act only on a
    /// change, so repeated per-frame calls do no extra work.
    /// </summary>
    private bool isCursorVisible = true;

    public Texture2D cursorTexture;
    public Texture2D cursorTextureHidden;

    public bool noInput;

    Vector2 midScreenPos = Vector2.zero;

    /// <summary>
    /// Only on the visible-to-hidden transition does it swap the texture, start clipping, disable
    /// every registered raycaster and log once.
    /// </summary>
    public void CloseCursor()
    {
        if (isCursorVisible)
        {
            this.toggleCursorTexture(false);


            UnityClipCursor.StartClipping();
            for (int i = 0; i < raycasters.Length; ++i)
            {
                if (raycasters[i] == null) continue;
                raycasters[i].enabled = false;
            }
            Debug.Log("鼠标已经隐藏...");
            isCursorVisible = false;
        }

    }
    /// <summary>
    /// During gameplay this redirects to CloseCursor, so the cursor cannot reappear while playing.
    /// Otherwise it reverses CloseCursor only on the hidden-to-visible transition.
    /// </summary>
    public void ShowCursor()
    {

        if (this.isPlaying)
        {
            this.CloseCursor();
        }
        else
        {
            if (!isCursorVisible)
            {
                this.toggleCursorTexture(true);

                UnityClipCursor.StopClipping();
                for (int i = 0; i < raycasters.Length; ++i)
                {
                    if (raycasters[i] == null) continue;
                    raycasters[i].enabled = true;
                }
                Debug.Log("鼠标已经显示...");
                isCursorVisible = true;
            }
        }
    }

    /// <summary>
    /// 是否使用的是键盘鼠标输入
    /// </summary>
    private bool isMouseKeyboard()
    {
        // Any keyboard or mouse event counts. Otherwise only nonzero mouse movement counts, so a
        // key held without a current event is not detected here.
        if (Event.current != null)
        {
            if (Event.current.isKey || Event.current.isMouse)
            {
                return true;
            }
        }

        if (Input.GetAxis(mouse_X) != 0 || Input.GetAxis(mouse_Y) != 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 是否使用的是触屏输入
    /// </summary>
    private bool isTouchInput()
    {
        // The cast runs only after the type check has confirmed a Custom controller. A null
        // last-active controller gives false.
        Controller ctrl = player.controllers.GetLastActiveController();
        if (ctrl != null &&
            ctrl.type == ControllerType.Custom &&
            ((CustomController)ctrl).sourceControllerId == TOUCH_CONTROLLER_ID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Raised by updateInputIndex and cleared by isControlerInput.
    /// </summary>
    bool _isControllerInput = false;
    /// <summary>
    /// 是否是手柄输入 (在updateInputIndex内设置)
    /// </summary>
    private bool isControlerInput()
    {
        // Reads and resets the flag, so one or more Rewired hits between two device checks produce
        // exactly one true.
        bool flag = false;
        if (_isControllerInput)
        {
            flag = true;
        }

        _isControllerInput = false;

        return flag;
    }

    /// <summary>
    /// 添加新的按键
    /// </summary>
    public void addInputKey(InputKey inputKey)
    {
        // Overwrites any existing entry with the same inputName.
        this.mKeyMaps[inputKey.inputName] = inputKey;
    }

    /// <summary>
    /// 删除新的按键
    /// </summary>
    public void removeInputKey(InputKey inputKey)
    {
        // A no-op when the name is absent. After removal, getAxis and the getKey methods throw
        // KeyNotFoundException for that name, since they index the dictionary directly.
        if (this.mKeyMaps.ContainsKey(inputKey.inputName))
        {
            this.mKeyMaps.Remove(inputKey.inputName);
        }
    }

    public float getAxis(string inputName, bool force = false)
    {
        // force bypasses the global disable switch, which otherwise makes every axis read 0.
        if (PlayerConst.rDisableInput && !force)
        {
            return 0f;
        }

        // An unregistered name throws KeyNotFoundException.
        InputKey inputKey = this.mKeyMaps[inputName];

        float axis = 0f;
        if (axis == 0)
        {
            axis = EasyInputUtility.instance.GetAxis(inputKey.inputName);
        }


        // Rewired is consulted only when EasyInputUtility returns exactly 0. Example:
        // EasyInputUtility 0 and Rewired 0.5 gives 0.5, and updateInputIndex marks controller
        // input.
        if (axis == 0 &&
            (this.inputType & InputType.Axes) == InputType.Axes
            )
        {
            axis = getBridgedAxis(inputKey);
        }

        return axis;
    }

    public bool getKeyDown(string inputName, bool force = false)
    {
        if (PlayerConst.rDisableInput && !force)
        {
            return false;
        }

        InputKey inputKey = this.mKeyMaps[inputName];
        // Unity's GetKeyDown and GetButtonDown are passed only as selectors. checkKey compares the
        // delegates and never calls them.
        return checkKey(inputKey, Input.GetKeyDown, Input.GetButtonDown);
    }

    public bool getKeyUp(string inputName, bool force = false)
    {
        if (PlayerConst.rDisableInput && !force)
        {
            return false;
        }

        InputKey inputKey = this.mKeyMaps[inputName];
        return checkKey(inputKey, Input.GetKeyUp, Input.GetButtonUp);
    }

    public bool getKey(string inputName, bool force = false)
    {
        if (PlayerConst.rDisableInput && !force)
        {
            return false;
        }

        InputKey inputKey = this.mKeyMaps[inputName];
        return checkKey(inputKey, Input.GetKey, Input.GetButton);
    }

    /// <summary>
    /// Input.GetKey selects a held-button check, GetKeyUp a release check, and GetKeyDown a press
    /// check. The checkButtonFunc delegate is passed on so the bridged lookup can pick the
    /// matching Rewired call.
    /// </summary>
    private bool checkKey(InputKey inputKey, Func<KeyCode, bool> checkKeyCodeFunc, Func<string, bool> checkButtonFunc)
    {
        // EasyInputUtility is asked first, then Rewired if that returns false and Axes is set. A
        // Rewired true goes through updateInputIndex, while an EasyInputUtility true does not
        // affect device detection.
        bool getKeyDown = false;
        if (!getKeyDown)
        {
            if (checkKeyCodeFunc == Input.GetKey)
            {
                getKeyDown = EasyInputUtility.instance.GetButton(inputKey.inputName);
            }
            else if (checkKeyCodeFunc == Input.GetKeyUp)
            {
                getKeyDown = EasyInputUtility.instance.GetButtonUp(inputKey.inputName);
            }
            else
            {
                getKeyDown = EasyInputUtility.instance.GetButtonDown(inputKey.inputName);
            }
        }

        if (!getKeyDown &&
            (this.inputType & InputType.Axes) == InputType.Axes
            )
        {
            getKeyDown = getBridgedKey(inputKey, checkButtonFunc);
        }

        return getKeyDown;
    }
    public enum InputKeyValue
    {
        None,
        InputKeyButten_A,
        InputKeyButten_B,
        InputKeyButten_X,
        InputKeyButten_Y,
    }

    /// <summary>
    /// Returns the inputName registered in Start for a face button and reads no input. None or any
    /// other value gives a fallback string that is not a key in mKeyMaps, so passing it to getKey
    /// throws.
    /// </summary>
    public string GetKeyDown(InputKeyValue value)
    {
        string ret = String.Empty;
        switch (value)
        {
            case InputKeyValue.InputKeyButten_A:
                ret = "AButton";
                break;
            case InputKeyValue.InputKeyButten_B:
                ret = "BButton";
                break;
            case InputKeyValue.InputKeyButten_X:
                ret = "XButton";
                break;
            case InputKeyValue.InputKeyButten_Y:
                ret = "YButton";
                break;
            default:
                ret = "未知";
                break;
        }

        return ret;
    }

    private void reset()
    {
        this.name = "inputmanager";
    }

    private bool getBridgedKey(InputKey inputKey, Func<string,bool> checkButtonFunc)
    {
        // Maps the Unity button delegate to the matching Rewired player call. Anything other than
        // GetButtonDown or GetButtonUp falls back to the held-state check.
        Func<string, bool> func = null;
        if (checkButtonFunc == Input.GetButtonDown)
        {
            func = player.GetButtonDown;
        }
        else if (checkButtonFunc == Input.GetButtonUp)
        {
            func = player.GetButtonUp;
        }
        else
        {
            func = player.GetButton;
        }


        // Only a true result updates the input index. Callers seed it with -1, so it becomes -1
        // only when the last active controller is not found.
        if (func(inputKey.inputName))
        {
            this.updateInputIndex(-1, inputKey);
            return true;
        }
        return false;
    }

    private float getBridgedAxis(InputKey inputKey)
    {
        float axis = 0f;

        // Only a nonzero value updates the input index and counts as controller input.
        axis = player.GetAxis(inputKey.inputName);

        if (axis != 0)
        {
            this.updateInputIndex(-1, inputKey);
            return axis;
        }

        return 0f;
    }

    /// <summary>
    /// The index is the position of the last active controller among Rewired joysticks, or 100 plus
    /// its position among custom controllers. Example: the second joystick gives 1, and the first
    /// custom controller gives 100. A controller found in neither list leaves the caller's value.
    /// </summary>
    private void updateInputIndex(int newIndex, InputKey keyReceived = null)
    {
        Controller ctrl = player.controllers.GetLastActiveController();
        int index = 0;

        foreach (Joystick j in ReInput.controllers.Joysticks)
        {
            if (ctrl == j)
            {
                newIndex = index;
            }
            ++index;
        }

        if (newIndex == -1)
        {
            index = 0;
            foreach (CustomController j in ReInput.controllers.CustomControllers)
            {
                if (ctrl == j)
                {
                    //注意这里
                    newIndex = 100 + index;
                }
                ++index;
            }
        }

        // Set before the early return, so repeated input from the same controller still counts as
        // controller input.
        this._isControllerInput = true;

        if (isJoystickChanged)
        {
            isJoystickChanged = false;
        }
        else
        {
            // With no connect or disconnect since the last call, an unchanged index skips
            // identification entirely.
            if (this.bridgedInputIndex == newIndex)
            {
                return;
            }
        }
        
        {
            // Stays None unless the Steam lookup below succeeds.
            var currentDevice = InputDevice.None;
            
            // Test HandleSteamInputType
            if (SteamManager.Initialized)
            {
                // Fills _handles and returns how many Steam controllers are connected. The Steam
                // path runs only when Steam is initialized and at least one is connected.
                var count = SteamController.GetConnectedControllers(_handles);
                if (count > 0)
                {
                    #region Test DPad

                    {

                        // Polls four XInput slots and logs whether each has a pressed button, or a
                        // trigger or stick beyond 0.2. The result is only logged.
                        for (int i = 0; i < 4; ++i)
                        {
                            GamePadState state = GamePad.GetState((PlayerIndex)i);
                            if (state.IsConnected)
                            {
                                bool hasInput = false;

                                //Buttons
                                if (!(
                                state.Buttons.A == ButtonState.Released
                                &&
                                state.Buttons.B == ButtonState.Released
                                &&
                                state.Buttons.X == ButtonState.Released
                                &&
                                state.Buttons.Y == ButtonState.Released
                                &&
                                state.Buttons.Start == ButtonState.Released
                                &&
                                state.Buttons.LeftShoulder == ButtonState.Released
                                &&
                                state.Buttons.RightShoulder == ButtonState.Released
                                &&
                                state.DPad.Up == ButtonState.Released
                                &&
                                state.DPad.Down == ButtonState.Released
                                &&
                                state.DPad.Left == ButtonState.Released
                                &&
                                state.DPad.Right == ButtonState.Released
                                ))
                                {
                                    hasInput = true;
                                }

                                //Triggers
                                if (Mathf.Abs(state.Triggers.Left) > 0.2f || Mathf.Abs(state.Triggers.Right) > 0.2f)
                                {
                                    hasInput = true;
                                }

                                //Left and Right
                                if (Mathf.Abs(state.ThumbSticks.Left.X) > 0.2f || Mathf.Abs(state.ThumbSticks.Left.Y) > 0.2f ||
                                    Mathf.Abs(state.ThumbSticks.Right.X) > 0.2f || Mathf.Abs(state.ThumbSticks.Right.Y) > 0.2f)
                                {
                                    hasInput = true;
                                }

                                Debug.Log($"XInput {i} hasInput={hasInput}");
                            }
                        }

                        {
                            // Logs each Rewired joystick with its position, for comparison with
                            // the Steam handle order.
                            int index2 = 0;
                            foreach (var j in ReInput.controllers.Joysticks)
                            {
                                Debug.Log($"ReInput {index2} {j.name}");
                                index2 += 1;
                            }
                        }


                        {
                            _steamJoystickTypes.Clear();

                            for (int i = 0; i < count; ++i)
                            {
                                var t = SteamController.GetInputTypeForHandle(_handles[i]);
                                Debug.Log($"SteamController.GetInputTypeForHandle {i} {SteamController.GetGamepadIndexForController(_handles[i])} - {t}");

                                _steamJoystickTypes.Add(t);

                            }

                            // Steam types are indexed by the Rewired joystick position. An index
                            // of -1, 100 or above, or past the handle count throws, the error is
                            // logged, and currentDevice stays None.
                            try
                            {
                                var t = _steamJoystickTypes[newIndex];
                                switch (t)
                                {
                                    case ESteamInputType.k_ESteamInputType_PS4Controller:
                                        currentDevice = InputDevice.PS;
                                        break;
                                    // Switch Pro and every type other than PS4 are treated as XBox
                                    // here.
                                    case ESteamInputType.k_ESteamInputType_SwitchProController:
                                    default:
                                        currentDevice = InputDevice.XBox;
                                        break;
                                }
                            }
                            catch (Exception)
                            {
                                Debug.LogError($"SteamController.GetControllerForGamepadIndex {newIndex} not found.");
                            }

                        }
                    }

                    #endregion

                }
            }

            // string.Contains is ordinal and case-sensitive. The mapping is always derived from
            // the name, even when Steam identified the pad.
            if (ctrl.name.Contains(INPUT_NAME_PS))
            {
                this.currentJoystickMapping = InputDevice.PS;
            }
            else if (ctrl.name.Contains(INPUT_NAME_NS))
            {
                this.currentJoystickMapping = InputDevice.NS;
            }
            else if (ctrl.name.Contains(INPUT_NAME_TOUCH))
            {
                this.currentJoystickMapping = InputDevice.Touch;
            }
            else
            {
                this.currentJoystickMapping =  InputDevice.XBox;
            }

            // A Steam result wins over the name mapping. Example: Steam reports PS4 for a pad
            // whose name lacks "DualShock", so the device is PS while the mapping is XBox.
            this.currentInputDevice = currentDevice == InputDevice.None ? currentJoystickMapping : currentDevice;

            Debug.Log($"[{newIndex}] InputDevice.{this.currentInputDevice}");

            // Stored last, so the next call with the same index returns early.
            this.bridgedInputIndex = newIndex;
        }
    }

    private void OnJoystickChanged()
    {
        this.isJoystickChanged = true;
    }

    /// <summary>
    /// The event arguments are ignored. Any connect or disconnect only forces re-identification on
    /// the next Rewired hit.
    /// </summary>
    private void OnControllerChanged(Rewired.ControllerStatusChangedEventArgs args)
    {
        this.OnJoystickChanged();
    }

    /// <summary>
    /// Keyed by InputKey.inputName and filled in Start. Every query method reads it by name.
    /// </summary>
    private Dictionary<string, InputKey> mKeyMaps = new Dictionary<string, InputKey>();

    private void OnApplicationFocus(bool focused)
    {
        if (focused)
        {
            this.captureInput();
        }
        else
        {
            this.releaseInput();
        }
    }


    /// <summary>
    /// Restores the IME and stops clipping when the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        releaseInput();
    }
}
