namespace GartaLio.ObmeLio.Shared
{
    /// <summary>
    /// One input HardInputManager registers: its action name and the pad axis it stands for.
    /// </summary>
    public class InputKey
    {
        public string inputName;
        public string keyboardAxesName;
        public string joystickAxesMacName;
        public string joystickAxesWindowName;
        public CJoystick.Axis rhoAxis;
    }
}
