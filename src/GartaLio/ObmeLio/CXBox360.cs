/*
 * Xbox 360 controller that sends each input query to CXInput for its stored player index while
 * CInputControl.useXInput is set, and otherwise falls back to the CJoystick base behaviour.
 * Vibration requests are passed on only while XInput is in use. SetPlayerIndex should be called
 * first so that queries reach the intended pad.
 */
using XInputDotNetPure;

namespace GartaLio.ObmeLio
{
    public class CXBox360 : CJoystick
    {
        private PlayerIndex _playerIndex;

        /// <summary>
        /// The int is cast straight to PlayerIndex, so callers pass the enum's underlying value.
        /// </summary>
        public void SetPlayerIndex(int aIndex)
        {
            _playerIndex = (PlayerIndex) aIndex;
        }

        public override bool GetButton(Axis aButton)
        {
            if (CInputControl.useXInput)
            {
                return CXInput.GetButton(_playerIndex, aButton);
            }
            return base.GetButton(aButton);
        }
        
        public override bool GetButtonDown(Axis aButton)
        {
            if (CInputControl.useXInput)
            {
                return CXInput.GetButtonDown(_playerIndex, aButton);
            }
            return base.GetButtonDown(aButton);
        }
        
        public override bool GetButtonUp(Axis aButton)
        {
            if (CInputControl.useXInput)
            {
                return CXInput.GetButtonUp(_playerIndex, aButton);
            }
            return base.GetButtonUp(aButton);
        }

        public override float GetAxis(Axis aAxis)
        {
            if (CInputControl.useXInput)
            {
                return CXInput.GetAxis(_playerIndex, aAxis);
            }
            return base.GetAxis(aAxis);
        }

        /// <summary>
        /// aThreshold defaults to 1 and is passed unchanged to whichever path handles the query.
        /// </summary>
        public override bool GetTrigger(Axis aAxis, float aThreshold = 1)
        {
            if (CInputControl.useXInput)
            {
                return CXInput.GetTrigger(_playerIndex, aAxis, aThreshold);
            }
            return base.GetTrigger(aAxis, aThreshold);
        }

        /// <summary>
        /// With XInput off there is no base call, so the request has no effect; the same holds for
        /// both VibrateMotor overloads.
        /// </summary>
        public override void Vibrate(float aValueLeft, float aValueRight)
        {
            if (CInputControl.useXInput)
            {
                CXInput.SetVibration(_playerIndex, aValueLeft, aValueRight);
            }
        }

        public override void VibrateMotor(int aMotor, float aIntensity, float aDecay, float aDelay)
        {
            if (CInputControl.useXInput)
            {
                CXInput.VibrateMotor(_playerIndex, aMotor, aIntensity, aDecay, aDelay);
            }
        }

        public override void VibrateMotor(int aMotor, CVibration aData)
        {
            if (CInputControl.useXInput)
            {
                CXInput.VibrateMotor(_playerIndex, aMotor, aData);
            }
        }
    }
}
