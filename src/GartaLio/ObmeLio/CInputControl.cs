namespace GartaLio.ObmeLio
{
    /// <summary>
    /// Starts and polls the XInput layer, and says whether pads are read through it.
    /// </summary>
    public static class CInputControl
    {
        public static bool useXInput { get; set; }

        public static void Init()
        {
            CXInput.Init();
        }

        public static void Update()
        {
            CXInput.Update();
        }

        /// <summary>
        /// The rumble state of one pad's two motors.
        /// </summary>
        public class GamePadVibration
        {
            public CVibration left;
            public CVibration right;
        }
    }
}
