// Stand-in for XInputDotNetPure (XInput gamepads): pad state is what the host or a test sets; no pad is connected unless set.
using UnityEngine;

namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }
    public enum ButtonState { Released, Pressed }   // Released first, so a state's unset buttons read released

    public struct GamePadButtons
    {
        public ButtonState Start { get; init; }
        public ButtonState Back { get; init; }
        public ButtonState LeftStick { get; init; }
        public ButtonState RightStick { get; init; }
        public ButtonState LeftShoulder { get; init; }
        public ButtonState RightShoulder { get; init; }
        public ButtonState A { get; init; }
        public ButtonState B { get; init; }
        public ButtonState X { get; init; }
        public ButtonState Y { get; init; }
    }

    public struct GamePadDPad
    {
        public ButtonState Up { get; init; }
        public ButtonState Down { get; init; }
        public ButtonState Left { get; init; }
        public ButtonState Right { get; init; }
    }

    public struct GamePadThumbSticks
    {
        public struct StickValue
        {
            public StickValue(float x, float y) { X = x; Y = y; }
            public float X { get; }
            public float Y { get; }
        }
        public StickValue Left { get; init; }
        public StickValue Right { get; init; }
    }

    public struct GamePadTriggers
    {
        public float Left { get; init; }
        public float Right { get; init; }
    }

    public struct GamePadState
    {
        public bool IsConnected { get; init; }
        public GamePadButtons Buttons { get; init; }
        public GamePadDPad DPad { get; init; }
        public GamePadThumbSticks ThumbSticks { get; init; }
        public GamePadTriggers Triggers { get; init; }
    }

    public static class GamePad
    {
        static readonly GamePadState[] pads = new GamePadState[4];
        static readonly (float left, float right)[] motors = new (float, float)[4];

        public static GamePadState GetState(PlayerIndex playerIndex) => pads[(int)playerIndex];
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        { if (pads[(int)playerIndex].IsConnected) motors[(int)playerIndex] = (leftMotor, rightMotor); }

        // Set by the host or a test: the pad's state from now on (IsConnected = true plugs it in; default unplugs it).
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
            => pads[(int)playerIndex] = state.IsConnected ? state : default;
        // The motor speeds last set on a connected pad.
        public static (float left, float right) Vibration(PlayerIndex playerIndex) => motors[(int)playerIndex];

        static void Clear() { for (int i = 0; i < 4; i++) { pads[i] = default; motors[i] = default; } }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() => Engine.ResetSystems += Clear;
    }
}
