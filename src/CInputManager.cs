/*
 * Keeps one scene-wide input manager that builds a combined joystick list from XInput pads and
 * Unity joysticks and keeps it current every frame. Awake claims the static instance and prepares
 * the default sprite for each axis. Start initializes CInputControl and builds the list. Each
 * update ticks every joystick, then CInputControl, and rebuilds the list when Unity's joystick
 * names change. XInput pads fill the first slots, and each Unity joystick follows at its Unity
 * index plus that offset. Empty names and names that match an XInput pad get a null slot.
 */
using System;
using GartaLio;
using GartaLio.ObmeLio;
using UnityEngine;
using XInputDotNetPure;

public class CInputManager : MonoBehaviour {
    /// <summary>
    /// At -2 this lies outside the slot range, so GetJoystick returns null for it.
    /// </summary>
    public const int KEYBOARD_NUM = -2;

    private const string XINPUT_NAME = "XBox 360 Joystick (CXInput)";

    [SerializeField]
    private CInputConfig _inputConfig;
    [SerializeField]
    public bool useXInput; // !!! IF YOU'RE HAVING AND ISSUE, IT'S PROBABLY THIS

    private CJoystick[] _joysticks;
    private string[] _joystickNames;
    private Action _joysticksChangeCallback;
    private Sprite[] _defaultAxisSprites;

    private bool _unityUpdate = true;


    public static CJoystick[] joysticks {
        get {
            return Inst._joysticks;
        }
    }

    public static CInputManager Inst {
        get;
        private set;
    }

    void Awake() {
        // A second instance destroys its own GameObject and leaves the first in place, so Inst
        // stays the one that woke first.
        if (Inst != null && Inst != this) {
            Destroy(gameObject);
            return;
        }

        Inst = this;

        if (_inputConfig.defaultMap == null) {
            Debug.LogError("You must set a default joystick map");
        }

        _inputConfig.Capitalize();

        // Setup default axis sprites 
        CJoystick.Axis[] axes = CEnumUtils.GetValues<CJoystick.Axis>();
        // Indexing by the enum's cast value requires the Axis values to run from 0 to Length - 1
        // without gaps; GetDefaultSprite relies on the same layout.
        _defaultAxisSprites = new Sprite[axes.Length];
        for (int i = 0; i < axes.Length; i++) {
            CJoystick.Axis curAxis = axes[i];
            int axisIndex = (int)curAxis;
            _defaultAxisSprites[axisIndex] = CJoystickMap.GetValue(_inputConfig.defaultAxisSprites, curAxis);
        }

        _unityUpdate = true;
    }

    void Start() {
        CInputControl.Init();
        CInputControl.useXInput = useXInput;

        // Must run before the first Update, because InUpdate reads both _joysticks and
        // _joystickNames.
        CheckJoysticks();
    }

    void Update() {
        if (_unityUpdate) {
            InUpdate();
        }
    }

    // USE THIS TO CONTROL THE ORDER OF EXECUTION
    public void APIUpdate() {
        // Once called, Update stops driving input for good, so the caller must call this every
        // frame from then on.
        _unityUpdate = false;
        InUpdate();
    }

    private void InUpdate() {
        for (int i = 0; i < _joysticks.Length; i++) {
            CJoystick joystick = _joysticks[i];
            if (joystick != null) {
                joystick.Update();
            }
        }

        // Runs after the joysticks are ticked and before any list rebuild in this frame.
        CInputControl.Update();

        string[] newNames = Input.GetJoystickNames();
        // Names are compared in order and by value, so the same pads in a new order also trigger a
        // rebuild.
        if (ListsAreDifferent(newNames, _joystickNames)) {
            Debug.Log("Rechecking joysticks");
            // The callback fires before the rebuild, so it still sees the old _joysticks array.
            if (_joysticksChangeCallback != null) {
                _joysticksChangeCallback();
            }
            _joystickNames = newNames;
            CheckJoysticks();
        }
    }

    public CJoystickMap GetJoystickMap(string aName) {
        // The device name is uppercased and config names are matched as substrings of it, so
        // config names only match in upper case. The first map with a hit wins, in config order.
        string upperName = aName.ToUpper();
        for (int i = 0; i < _inputConfig.maps.Length; i++) {
            CInputConfig.JoystickMap map = _inputConfig.maps[i];
            for (int n = 0; n < map.names.Length; n++) {
                if (upperName.Contains(map.names[n])) {
                    CJoystickMap copyMap = map.map;
                    // Map data is cached on the first lookup and then reused.
                    if (!copyMap.cached) copyMap.CacheData();
                    return copyMap;
                }
            }
        }
        // Not found, return default
        if (!_inputConfig.defaultMap.cached) _inputConfig.defaultMap.CacheData();
        // Any name that no config entry matches falls back to the default map, which Awake
        // requires to be set.
        return _inputConfig.defaultMap;
    }

    public CJoystick GetJoystick(int aIndex) {
        // Negative indices, indices past the end and null slots all yield null, so callers must
        // null-check.
        if (aIndex >= 0 && aIndex < _joysticks.Length) {
            return _joysticks[aIndex];
        }
        return null;
    }

    public void CheckJoysticks() {
        _joystickNames = Input.GetJoystickNames();

        int numJoysticks = 0;
        GamePadState[] xboxStates = CXInput.GetStates();
        // Example: with 4 XInput states and Unity names {an xboxNames match, "", "GENERIC"}, there
        // are 7 slots. Slots 0-3 hold CXBox360 objects, slots 4 and 5 are null, and slot 6 is a
        // CJoystick set up with Unity index 2.
        _joysticks = new CJoystick[xboxStates.Length + _joystickNames.Length];

        numJoysticks = xboxStates.Length;

        for (int i = 0; i < xboxStates.Length; i++) {
            if (!_inputConfig.xboxMap.cached) _inputConfig.xboxMap.CacheData();
            CXBox360 xbox = new CXBox360();
            xbox.SetMap(_inputConfig.xboxMap, i);
            xbox.SetPlayerIndex(i);
            xbox.name = XINPUT_NAME;

            _joysticks[i] = xbox;
        }

        bool isXBox = false;
        for (int i = 0; i < _joystickNames.Length; i++) {
            string joystickName = _joystickNames[i];
            if (joystickName != string.Empty) {
                string upperName = joystickName.ToUpper();
                for (int n = 0; n < _inputConfig.xboxNames.Length; n++) {
                    // Every config entry is checked, and any match marks the name as an XInput
                    // pad, so it gets no Unity-driven joystick.
                    if (upperName.Contains(_inputConfig.xboxNames[n])) {
                        // Ignore it, it should be detected by XInput
                        _joysticks[numJoysticks + i] = null;
                        isXBox = true;
                    }
                }

                if (!isXBox) {
                    CJoystickMap joystickMap = GetJoystickMap(joystickName);
                    CJoystick joystick = new CJoystick();
                    // The Unity index i is passed, not the slot index, so the joystick reads Unity
                    // input for its own device number.
                    joystick.SetMap(joystickMap, i);
                    joystick.name = joystickName;
                    _joysticks[numJoysticks + i] = joystick;
                }
            } else {
                _joysticks[numJoysticks + i] = null;
            }
            // Reset for each name so that one XInput match does not suppress the names after it.
            isXBox = false;
        }
    }

    private static bool ListsAreDifferent(string[] aList1, string[] aList2) {
        // Compares lengths first, then each element in turn with string equality.
        if (aList1.Length != aList2.Length) {
            return true;
        }

        for (int i = 0; i < aList1.Length; i++) {
            string v1 = aList1[i];
            string v2 = aList2[i];

            if (v1 != v2) {
                return true;
            }
        }

        return false;
    }

    public void SetJoystickChangeCallback(Action aCallback) {
        _joysticksChangeCallback = aCallback;
    }

    public void PrintMaps() {
        for (int i = 0; i < _joysticks.Length; i++) {
            if (_joysticks[i] != null) {
                _joysticks[i].GetMap().PrintMap();
            }
        }
    }

    public void GetJoystickNames(ref string[] aList) {
        // The passed array is replaced rather than filled, so its old length does not matter. The
        // result lines up index for index with GetJoystick, with "EMPTY" for null slots.
        aList = new string[_joysticks.Length];

        for (int i = 0; i < _joysticks.Length; i++) {
            CJoystick joystick = _joysticks[i];
            if (joystick != null) {
                aList[i] = _joysticks[i].name;
            } else {
                aList[i] = "EMPTY";
            }
        }
    }

    public Sprite GetDefaultSprite(CJoystick.Axis aKey) {
        return _defaultAxisSprites[(int)aKey];
    }
    public Sprite GetDefaultControllerSprite() {
        return _inputConfig.defaultControllerSprite;
    }
}
