// Stand-in for UnityEngine.Input, Cursor, Screen and QualitySettings: keys, buttons, axes, mouse and joystick names
// come from an input state that the host or a test sets (Input.SetKey, SetButton, SetAxis, ...); Down/Up hold for
// the frame in which the change happened. Screen and quality settings hold their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] joystickNames = new string[0];
        static string typed = "";

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.LateSystems += EndFrame;
            Engine.ResetSystems += () =>
            {
                keys.Clear(); buttons.Clear(); axes.Clear(); EndFrame();
                joystickNames = new string[0]; mousePosition = Vector3.zero;
                Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
                Screen.ResetState(); QualitySettings.ResetState();
            };
        }
        static void EndFrame()
        {
            keysDown.Clear(); keysUp.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
            typed = ""; mouseScrollDelta = Vector2.zero;
        }

        // The input state the host and tests set.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down ? keys.Add(key) : keys.Remove(key)) (down ? keysDown : keysUp).Add(key);
        }
        public static void SetKey(string name, bool down) => SetKey(KeyFromName(name), down);
        public static void SetButton(string name, bool down)
        {
            if (down ? buttons.Add(name) : buttons.Remove(name)) (down ? buttonsDown : buttonsUp).Add(name);
        }
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetJoystickNames(params string[] names) => joystickNames = names ?? new string[0];
        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void SetMouseScrollDelta(Vector2 delta) => mouseScrollDelta = delta;
        public static void SetInputString(string text) => typed = text ?? "";

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
        /// <summary>
        /// A button name that was never set reads false here, as do its Down and Up checks, where
        /// Unity throws an ArgumentException for a button not set up in the input manager.
        /// </summary>
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => buttonsUp.Contains(buttonName);
        /// <summary>
        /// An axis that was never set reads 0 here, where Unity throws an ArgumentException for an
        /// axis not set up in the input manager. A set value is returned as it is, without Unity's
        /// sensitivity and gravity smoothing.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>
        /// Rounds away from zero, so a set 0.3 reads 1 and -2.5 reads -3. Unity returns a joystick
        /// axis without rounding.
        /// </summary>
        public static float GetAxisRaw(string axisName) { var v = GetAxis(axisName); return v > 0 ? Mathf.Ceil(v) : v < 0 ? Mathf.Floor(v) : 0; }
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static string[] GetJoystickNames() => (string[])joystickNames.Clone();
        public static void ResetInputAxes() { keys.Clear(); buttons.Clear(); axes.Clear(); EndFrame(); }

        public static bool anyKey => keys.Count > 0 || buttons.Count > 0;
        public static bool anyKeyDown => keysDown.Count > 0 || buttonsDown.Count > 0;
        public static string inputString => typed;
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        /// <summary>
        /// Always true here, where Unity reports whether a mouse is actually present.
        /// </summary>
        public static bool mousePresent => true;

        // Unity's key names: "a", "1", "space", "return", "escape", "up", "left shift", "[1]", "f1", "mouse 0",
        // "joystick button 0", "joystick 1 button 0", ...
        static readonly Dictionary<string, KeyCode> named = BuildNames();
        static Dictionary<string, KeyCode> BuildNames()
        {
            var d = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
            {
                ["backspace"] = KeyCode.Backspace, ["tab"] = KeyCode.Tab, ["clear"] = KeyCode.Clear, ["return"] = KeyCode.Return, ["pause"] = KeyCode.Pause,
                ["escape"] = KeyCode.Escape, ["space"] = KeyCode.Space, ["delete"] = KeyCode.Delete, ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow,
                ["right"] = KeyCode.RightArrow, ["left"] = KeyCode.LeftArrow, ["insert"] = KeyCode.Insert, ["home"] = KeyCode.Home, ["end"] = KeyCode.End,
                ["page up"] = KeyCode.PageUp, ["page down"] = KeyCode.PageDown, ["numlock"] = KeyCode.Numlock, ["caps lock"] = KeyCode.CapsLock,
                ["scroll lock"] = KeyCode.ScrollLock, ["right shift"] = KeyCode.RightShift, ["left shift"] = KeyCode.LeftShift, ["right ctrl"] = KeyCode.RightControl,
                ["left ctrl"] = KeyCode.LeftControl, ["right alt"] = KeyCode.RightAlt, ["left alt"] = KeyCode.LeftAlt, ["right cmd"] = KeyCode.RightCommand,
                ["left cmd"] = KeyCode.LeftCommand, ["help"] = KeyCode.Help, ["print screen"] = KeyCode.Print, ["sys req"] = KeyCode.SysReq, ["break"] = KeyCode.Break,
                ["menu"] = KeyCode.Menu, ["enter"] = KeyCode.KeypadEnter, ["equals"] = KeyCode.KeypadEquals, ["[.]"] = KeyCode.KeypadPeriod, ["[/]"] = KeyCode.KeypadDivide,
                ["[*]"] = KeyCode.KeypadMultiply, ["[-]"] = KeyCode.KeypadMinus, ["[+]"] = KeyCode.KeypadPlus,
            };
            for (int i = 0; i < 26; i++) d[((char)('a' + i)).ToString()] = KeyCode.A + i;
            for (int i = 0; i < 10; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d[$"[{i}]"] = KeyCode.Keypad0 + i; }
            for (int i = 0; i < 15; i++) d["f" + (i + 1)] = KeyCode.F1 + i;
            for (int i = 0; i < 7; i++) d["mouse " + i] = KeyCode.Mouse0 + i;
            for (int b = 0; b < 20; b++)
            {
                d["joystick button " + b] = KeyCode.JoystickButton0 + b;
                for (int j = 1; j <= 8; j++) d[$"joystick {j} button {b}"] = KeyCode.Joystick1Button0 + (j - 1) * 20 + b;
            }
            foreach (var c in "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~") if (!d.ContainsKey(c.ToString())) d[c.ToString()] = (KeyCode)c;
            return d;
        }
        static KeyCode KeyFromName(string name)
        {
            if (name != null && named.TryGetValue(name, out var k)) return k;
            throw new ArgumentException($"Input Key named: {name} is unknown");
        }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        public static Texture2D texture { get; private set; }
        /// <summary>
        /// Only the texture is kept here, while Unity uses the hotspot and cursorMode to draw the
        /// cursor.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
    public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        static Resolution[] available;
        internal static void ResetState()
        {
            width = 1920; height = 1080; refreshRate = 60; fullScreen = true; fullScreenMode = FullScreenMode.FullScreenWindow;
            sleepTimeout = SleepTimeout.SystemSetting; dpi = 96;
            available = new[] { R(1280, 720), R(1366, 768), R(1600, 900), R(1920, 1080) };
        }
        static Resolution R(int w, int h) => new Resolution { width = w, height = h, refreshRate = 60 };
        static Screen() => ResetState();
        static int refreshRate;
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static float dpi { get; set; }
        public static bool fullScreen { get; set; }
        public static FullScreenMode fullScreenMode { get; set; }
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Landscape;
        /// <summary>
        /// Always the whole screen here, where Unity gives a smaller rectangle on devices with a
        /// notch.
        /// </summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = refreshRate };
        public static Resolution[] resolutions => (Resolution[])available.Clone();
        /// The host or a test sets the resolutions the display offers.
        public static void SetAvailableResolutions(params Resolution[] list) => available = list ?? new Resolution[0];
        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen, 0);
        /// <summary>
        /// Width, height and mode change at once here, while Unity applies a resolution change at
        /// the end of the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
            fullScreenMode = fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
            if (preferredRefreshRate > 0) refreshRate = preferredRefreshRate;
        }
        public static void SetResolution(int width, int height, FullScreenMode mode, int preferredRefreshRate = 0)
        {
            SetResolution(width, height, mode != FullScreenMode.Windowed, preferredRefreshRate);
            fullScreenMode = mode;
        }
    }

    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }
    public enum ShadowProjection { CloseFit, StableFit }
    public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public static class QualitySettings
    {
        static int level;
        static QualitySettings() => ResetState();
        internal static void ResetState()
        {
            level = names.Length - 1; antiAliasing = 0; vSyncCount = 1; shadows = ShadowQuality.All; shadowResolution = ShadowResolution.High;
            anisotropicFiltering = AnisotropicFiltering.Enable; masterTextureLimit = 0; lodBias = 1; shadowDistance = 150; pixelLightCount = 4;
        }
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        /// <summary>
        /// Only the index is stored, clamped to the six names, so 9 gives 5 and -1 gives 0.
        /// applyExpensiveChanges is ignored, and antiAliasing, shadows and the other settings keep
        /// their values, where Unity loads the chosen level's settings.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Mathf.Clamp(index, 0, names.Length - 1);
        public static void IncreaseLevel(bool applyExpensiveChanges = false) => SetQualityLevel(level + 1);
        public static void DecreaseLevel(bool applyExpensiveChanges = false) => SetQualityLevel(level - 1);
        public static int antiAliasing { get; set; }
        public static int vSyncCount { get; set; }
        public static ShadowQuality shadows { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static ShadowProjection shadowProjection { get; set; }
        public static int shadowCascades { get; set; } = 4;
        public static float shadowDistance { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static int masterTextureLimit { get; set; }
        public static float lodBias { get; set; }
        public static int maximumLODLevel { get; set; }
        public static int pixelLightCount { get; set; }
        public static bool softParticles { get; set; }
        public static bool realtimeReflectionProbes { get; set; }
        public static bool billboardsFaceCameraPosition { get; set; }
        public static ColorSpace activeColorSpace => ColorSpace.Linear;
        public static ColorSpace desiredColorSpace => ColorSpace.Linear;
    }
}
