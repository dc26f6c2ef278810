/*
 * Wraps XInputDotNetPure's GamePad for four player slots. It polls each pad once per update, keeps
 * the previous poll for edge detection, and runs timed, decaying vibration for each motor. Init
 * must run once before Update or any query, since it creates the state and vibration arrays.
 * Update moves the current state into the previous slot and polls again. As a result, the Down and
 * Up queries report a change between the last two Update calls and keep reporting it until the
 * next Update. Queries read only these cached states.
 */
using UnityEngine;
using XInputDotNetPure;

namespace GartaLio.ObmeLio {
    public class CXInput {
        private const int JOYSTICKS = 4; // XInputDotNet can detect 4 controllers max.

        // Made into arrays to get rid of memory overhead
        private static CInputControl.GamePadVibration[] _vibrations;
        /// <summary>
        /// Holds the readings from the previous Update, which every Down and Up query compares
        /// against.
        /// </summary>
        private static GamePadState[] _prevStates;
        private static GamePadState[] _states; // Cache the states in a variable

        //*********
        // REMINDER!! IF THIS IS NOT WORKING THEN SOMETHING IS AFFECTING THE EXECUTION ORDER OF UNITY
        //*********

        public static void Init() {
            _states = new GamePadState[JOYSTICKS];
            _prevStates = new GamePadState[JOYSTICKS];
            _vibrations = new CInputControl.GamePadVibration[JOYSTICKS];
            for (int i = 0; i < JOYSTICKS; i++) {
                PlayerIndex index = (PlayerIndex)i;
                // Seeds the current state so the first Update has a real reading to move into
                // _prevStates.
                _states[i] = GamePad.GetState(index);

                CInputControl.GamePadVibration vibration = new CInputControl.GamePadVibration();
                vibration.left = new CVibration();
                vibration.right = new CVibration();
                vibration.left.active = false;
                vibration.right.active = false;
                _vibrations[i] = vibration;
            }
        }

        public static void Update() {
            for (int i = 0; i < _states.Length; i++) {
                PlayerIndex index = (PlayerIndex)i;

                GamePadState state = _states[i];
                // The shift must happen before polling. Polling first would leave the previous
                // state equal to the current one, and no Down or Up edge could fire.
                _prevStates[i] = state;
                _states[i] = GamePad.GetState(index);

                // Handle vibration
                CInputControl.GamePadVibration vibration = _vibrations[i];

                // Only pads with an active motor get SetVibration calls. The update that
                // deactivates a motor still sends its zero intensity, since active is checked
                // before DoVibration clears it.
                if (vibration.left.active ||
                    vibration.right.active) {
                    DoVibration(vibration.left);
                    DoVibration(vibration.right);
                    SetVibration(index, vibration.left.intensity, vibration.right.intensity);
                    // Time advances after the decay step, using unscaled time. Decay therefore
                    // begins on the first update whose time, summed from earlier updates, has
                    // reached the delay.
                    vibration.left.time += Time.unscaledDeltaTime;
                    vibration.right.time += Time.unscaledDeltaTime;
                }
            }
        }

        /// <summary>
        /// Axis values without a case here, such as DPADH, leave both refs as the caller set them.
        /// The wrappers start both at Released, so such values read as never pressed and never
        /// changing.
        /// </summary>
        public static void SetButtonStates(CJoystick.Axis aButton, int aIndex, ref ButtonState aPrevButtonState, ref ButtonState aCurButtonState) {
            GamePadState prevState = _prevStates[aIndex];
            GamePadState curState = _states[aIndex];

            switch (aButton) {
                case CJoystick.Axis.BTN1:
                    aPrevButtonState = prevState.Buttons.A;
                    aCurButtonState = curState.Buttons.A;
                    break;
                case CJoystick.Axis.BTN2:
                    aPrevButtonState = prevState.Buttons.B;
                    aCurButtonState = curState.Buttons.B;
                    break;
                case CJoystick.Axis.BTN3:
                    aPrevButtonState = prevState.Buttons.X;
                    aCurButtonState = curState.Buttons.X;
                    break;
                case CJoystick.Axis.BTN4:
                    aPrevButtonState = prevState.Buttons.Y;
                    aCurButtonState = curState.Buttons.Y;
                    break;
                case CJoystick.Axis.L1:
                    aPrevButtonState = prevState.Buttons.LeftShoulder;
                    aCurButtonState = curState.Buttons.LeftShoulder;
                    break;
                case CJoystick.Axis.R1:
                    aPrevButtonState = prevState.Buttons.RightShoulder;
                    aCurButtonState = curState.Buttons.RightShoulder;
                    break;
                case CJoystick.Axis.L3:
                    aPrevButtonState = prevState.Buttons.LeftStick;
                    aCurButtonState = curState.Buttons.LeftStick;
                    break;
                case CJoystick.Axis.R3:
                    aPrevButtonState = prevState.Buttons.RightStick;
                    aCurButtonState = curState.Buttons.RightStick;
                    break;
                case CJoystick.Axis.START:
                    aPrevButtonState = prevState.Buttons.Start;
                    aCurButtonState = curState.Buttons.Start;
                    break;
                case CJoystick.Axis.SELECT:
                    aPrevButtonState = prevState.Buttons.Back;
                    aCurButtonState = curState.Buttons.Back;
                    break;
            }
        }

        public static bool GetButton(int aIndex, CJoystick.Axis aButton) {
            ButtonState prevState = ButtonState.Released;
            ButtonState curState = ButtonState.Released;

            SetButtonStates(aButton, aIndex, ref prevState, ref curState);
            return curState == ButtonState.Pressed;
        }

        public static bool GetButton(PlayerIndex aIndex, CJoystick.Axis aButton) {
            return GetButton((int)aIndex, aButton);
        }

        public static bool GetButtonDown(int aIndex, CJoystick.Axis aButton) {
            ButtonState prevState = ButtonState.Released;
            ButtonState curState = ButtonState.Released;

            SetButtonStates(aButton, aIndex, ref prevState, ref curState);
            // True only for the update in which the button went from released to pressed.
            return prevState == ButtonState.Released && curState == ButtonState.Pressed;
        }

        public static bool GetButtonDown(PlayerIndex aIndex, CJoystick.Axis aButton) {
            return GetButtonDown((int)aIndex, aButton);
        }

        public static bool GetButtonUp(int aIndex, CJoystick.Axis aButton) {
            ButtonState prevState = ButtonState.Released;
            ButtonState curState = ButtonState.Released;

            SetButtonStates(aButton, aIndex, ref prevState, ref curState);
            return prevState == ButtonState.Pressed && curState == ButtonState.Released;
        }

        public static bool GetButtonUp(PlayerIndex aIndex, CJoystick.Axis aButton) {
            return GetButtonUp((int)aIndex, aButton);
        }

        /// <summary>
        /// Axes without a case return 0. Opposite d-pad directions cancel: left and right together
        /// give 0, while right alone gives 1.
        /// </summary>
        public static float GetStateAxis(GamePadState aState, CJoystick.Axis aAxis) {
            switch (aAxis) {
                case CJoystick.Axis.LH:
                    return aState.ThumbSticks.Left.X;
                case CJoystick.Axis.LV:
                    return aState.ThumbSticks.Left.Y;
                case CJoystick.Axis.RH:
                    return aState.ThumbSticks.Right.X;
                case CJoystick.Axis.RV:
                    return aState.ThumbSticks.Right.Y;
                case CJoystick.Axis.L2:
                    return aState.Triggers.Left;
                case CJoystick.Axis.R2:
                    return aState.Triggers.Right;
                case CJoystick.Axis.DPADH:
                    float x = 0;
                    if (aState.DPad.Right == ButtonState.Pressed) {
                        x++;
                    }
                    if (aState.DPad.Left == ButtonState.Pressed) {
                        x--;
                    }
                    return x;
                case CJoystick.Axis.DPADV:
                    float y = 0;
                    if (aState.DPad.Up == ButtonState.Pressed) {
                        y++;
                    }
                    if (aState.DPad.Down == ButtonState.Pressed) {
                        y--;
                    }
                    return y;
            }

            return 0;
        }

        public static float GetAxis(int aIndex, CJoystick.Axis aAxis) {
            // There is no range check here, so aIndex must be 0 to 3 after Init.
            GamePadState state = _states[aIndex];
            return GetStateAxis(state, aAxis);
        }

        public static float GetAxis(PlayerIndex aIndex, CJoystick.Axis aAxis) {
            return GetAxis((int)aIndex, aAxis);
        }

        /// <summary>
        /// With the default threshold of 1, the trigger counts only when fully pulled.
        /// </summary>
        public static bool GetTrigger(int aIndex, CJoystick.Axis aTrigger, float aThreshold = 1) {
            float triggerVal = GetAxis(aIndex, aTrigger);
            return triggerVal >= aThreshold;
        }

        public static bool GetTrigger(PlayerIndex aIndex, CJoystick.Axis aTrigger, float aThreshold = 1) {
            return GetTrigger((int)aIndex, aTrigger, aThreshold);
        }

        public static bool GetTriggerDown(int aIndex, CJoystick.Axis aTrigger, float aThreshold = 1) {
            GamePadState state = _states[aIndex];
            GamePadState prevState = _prevStates[aIndex];
            // True only on the update where the trigger crosses the threshold from below. Holding
            // it above the threshold gives false afterwards.
            return GetStateAxis(prevState, aTrigger) < aThreshold && GetStateAxis(state, aTrigger) >= aThreshold;
        }

        public static bool GetTriggerDown(PlayerIndex aIndex, CJoystick.Axis aTrigger, float aThreshold = 1) {
            return GetTriggerDown((int)aIndex, aTrigger, aThreshold);
        }

        public static bool GetAxisPositiveDown(int aIndex, CJoystick.Axis aAxis, float aThreshold = 0) {
            GamePadState state = _states[aIndex];
            GamePadState prevState = _prevStates[aIndex];
            // True on the update where the value rises past the threshold. With the default of 0,
            // any move from zero or below to above zero counts.
            return GetStateAxis(prevState, aAxis) <= aThreshold && GetStateAxis(state, aAxis) > aThreshold;
        }

        public static bool GetAxisPositiveDown(PlayerIndex aIndex, CJoystick.Axis aAxis, float aThreshold = 0) {
            return GetAxisPositiveDown((int)aIndex, aAxis, aThreshold);
        }

        public static bool GetAxisNegativeDown(int aIndex, CJoystick.Axis aAxis, float aThreshold = 0) {
            GamePadState state = _states[aIndex];
            GamePadState prevState = _prevStates[aIndex];
            // Both readings are negated, so the same positive threshold measures movement in the
            // negative direction. With threshold 0.5, a stick moving from -0.3 to -0.7 gives 0.3
            // <= 0.5 and 0.7 > 0.5, so the result is true.
            return -GetStateAxis(prevState, aAxis) <= aThreshold && -GetStateAxis(state, aAxis) > aThreshold;
        }

        public static bool GetAxisNegativeDown(PlayerIndex aIndex, CJoystick.Axis aAxis, float aThreshold = 0) {
            return GetAxisNegativeDown((int)aIndex, aAxis, aThreshold);
        }

        public static void SetVibration(int aIndex, float aLeft, float aRight) {
            GamePad.SetVibration((PlayerIndex)aIndex, aLeft, aRight);
        }

        public static void SetVibration(PlayerIndex aIndex, float aLeft, float aRight) {
            GamePad.SetVibration(aIndex, aLeft, aRight);
        }

        // Works with unscaled time; decay starts once time reaches the delay
        private static void DoVibration(CVibration aData) {
            // Example: with intensity 1, decay 2 and delay 0.5, the motor runs at full strength
            // for about 0.5 s, then fades to zero over about 0.5 s more. The update after it
            // reaches zero or below resets it to 0 and marks it inactive.
            if (aData.active) {
                if (aData.intensity > 0) {
                    if (aData.time >= aData.delay) {
                        aData.intensity -= aData.decay * Time.unscaledDeltaTime;
                    }
                } else {
                    aData.intensity = 0;
                    aData.active = false;
                }
            }
        }

        public static void VibrateMotor(int aIndex, int aMotor, float aIntensity, float aDecay, float aDelay) {
            CInputControl.GamePadVibration vibration = _vibrations[aIndex];
            if (aMotor == 0) { // Left
                // A request replaces the running one only when it is stronger, and it restarts
                // that motor's delay timer. Weaker requests are dropped while a stronger vibration
                // still runs.
                if (vibration.left.intensity < aIntensity) {
                    vibration.left.intensity = aIntensity;
                    vibration.left.decay = aDecay;
                    vibration.left.delay = aDelay;
                    vibration.left.time = 0;
                    vibration.left.active = true;
                }
            } else if (aMotor == 1 && vibration.right.intensity < aIntensity) { // Right
                vibration.right.intensity = aIntensity;
                vibration.right.decay = aDecay;
                vibration.right.delay = aDelay;
                vibration.right.time = 0;
                vibration.right.active = true;
            }
        }

        public static void VibrateMotor(PlayerIndex aIndex, int aMotor, float aIntensity, float aDecay, float aDelay) {
            VibrateMotor((int)aIndex, aMotor, aIntensity, aDecay, aDelay);
        }

        public static void VibrateMotor(int aIndex, int aMotor, CVibration aData) {
            // Only intensity, decay and delay are taken from aData; the motor's time and active
            // flag are set fresh.
            VibrateMotor(aIndex, aMotor, aData.intensity, aData.decay, aData.delay);
        }

        public static void VibrateMotor(PlayerIndex aIndex, int aMotor, CVibration aData) {
            VibrateMotor(aIndex, aMotor, aData.intensity, aData.decay, aData.delay);
        }

        public static GamePadState[] GetStates() {
            // Returns the internal array itself, which Update refills in place, so its length
            // stays 4 and its contents change with every update.
            return _states;
        }
    }
}
