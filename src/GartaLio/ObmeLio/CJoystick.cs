using UnityEngine;

namespace GartaLio.ObmeLio
{
    /// <summary>
    /// A pad read through Unity's input by the raw button and axis indexes of its CJoystickMap.
    /// Update keeps this frame's and the last frame's button states for the Down and Up checks.
    /// </summary>
    public class CJoystick
    {
        /// <summary>
        /// Logical inputs. CJoystickMap indexes arrays by these values, so they run 0..Length-1.
        /// </summary>
        public enum Axis
        {
            LH, LV, RH, RV, L2, R2, DPADH, DPADV, DPAD_UP, DPAD_DOWN, DPAD_LEFT, DPAD_RIGHT,
            BTN1, BTN2, BTN3, BTN4, L1, R1, L3, R3, START, SELECT
        }

        public const int MAX_JOYSTICKS = 8;
        public const int MAX_BUTTONS = 20;
        public const int MAX_AXES = 28;

        /// <summary>
        /// Unity's key codes for each joystick's buttons: Joystick1Button0 is 350 and every joystick has 20.
        /// </summary>
        public static readonly KeyCode[][] JOYSTICK_BUTTONS = Table(MAX_BUTTONS, (j, b) => (KeyCode)((int)KeyCode.Joystick1Button0 + j * MAX_BUTTONS + b));

        /// <summary>
        /// Names of the Input Manager axes for each joystick's raw axes.
        /// </summary>
        public static readonly string[][] JOYSTICK_AXES = Table(MAX_AXES, (j, a) => "joystick " + (j + 1) + " axis " + (a + 1));

        private CJoystickMap _map;
        private int _joystickIndex;
        private bool[] _prevButtons = new bool[System.Enum.GetValues(typeof(Axis)).Length];
        private bool[] _buttons = new bool[System.Enum.GetValues(typeof(Axis)).Length];

        public string name { get; set; }

        public string mapName
        {
            get { return _map != null ? _map.mapName : string.Empty; }
        }

        private static T[][] Table<T>(int count, System.Func<int, int, T> make)
        {
            var table = new T[MAX_JOYSTICKS][];
            for (int j = 0; j < MAX_JOYSTICKS; j++)
            {
                table[j] = new T[count];
                for (int i = 0; i < count; i++)
                {
                    table[j][i] = make(j, i);
                }
            }
            return table;
        }

        public void SetMap(CJoystickMap aMap, int aJoystickIndex)
        {
            _map = aMap;
            _joystickIndex = aJoystickIndex;
        }

        public CJoystickMap GetMap()
        {
            return _map;
        }

        public void Update()
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                _prevButtons[i] = _buttons[i];
                _buttons[i] = ReadButton((Axis)i);
            }
        }

        private bool ReadButton(Axis aButton)
        {
            KeyCode key = GetButtonKey(aButton);
            return key != KeyCode.None && Input.GetKey(key);
        }

        public Axis[] GetButtonsList()
        {
            return _map.GetButtonList();
        }

        public Axis[] GetAxisList()
        {
            return _map.GetAxisList();
        }

        public Sprite GetSprite(Axis aAxis)
        {
            return _map.GetSprite(aAxis);
        }

        public string GetAxisHumanName(Axis aAxis)
        {
            return _map.GetName(aAxis);
        }

        /// <summary>
        /// The key code of the raw button the map assigns, or None when it assigns none.
        /// </summary>
        public KeyCode GetButtonKey(Axis aButton)
        {
            int button = _map == null ? -1 : _map.GetButton(aButton);
            if (button < 0 || button >= MAX_BUTTONS || _joystickIndex < 0 || _joystickIndex >= MAX_JOYSTICKS)
            {
                return KeyCode.None;
            }
            return JOYSTICK_BUTTONS[_joystickIndex][button];
        }

        public virtual bool GetButton(Axis aButton)
        {
            return _buttons[(int)aButton];
        }

        public virtual bool GetButtonDown(Axis aButton)
        {
            return _buttons[(int)aButton] && !_prevButtons[(int)aButton];
        }

        public virtual bool GetButtonUp(Axis aButton)
        {
            return !_buttons[(int)aButton] && _prevButtons[(int)aButton];
        }

        /// <summary>
        /// The raw axis the map assigns, scaled by its multiplier; 0 when it assigns none.
        /// </summary>
        public virtual float GetAxis(Axis aAxis)
        {
            int axis = _map == null ? -1 : _map.GetAxis(aAxis);
            if (axis < 0 || axis >= MAX_AXES || _joystickIndex < 0 || _joystickIndex >= MAX_JOYSTICKS)
            {
                return 0;
            }
            return Input.GetAxis(JOYSTICK_AXES[_joystickIndex][axis]) * _map.GetAxisMultiplier(aAxis);
        }

        public virtual bool GetTrigger(Axis aAxis, float aThreshold = 1)
        {
            return GetAxis(aAxis) >= aThreshold;
        }

        public virtual void Vibrate(float aValueLeft, float aValueRight)
        {
        }

        public virtual void VibrateMotor(int aMotor, float aIntensity, float aDecay, float aDelay)
        {
        }

        public virtual void VibrateMotor(int aMotor, CVibration aData)
        {
        }
    }
}
