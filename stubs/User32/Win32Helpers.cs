// Stand-ins for the Windows helpers HardInputManager calls (cursor clipping, IME switch): they hold the state asked for.
using UnityEngine;

public static class UnityClipCursor
{
    public static bool IsClipping { get; private set; }
    public static void StartClipping() => IsClipping = true;
    public static void StopClipping() => IsClipping = false;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void HookReset() => Engine.ResetSystems += () => { IsClipping = false; Win32Help.ImeEnabled = true; };
}

public static class Win32Help
{
    public static bool ImeEnabled { get; internal set; } = true;
    public static void SetImeEnable(bool enable) => ImeEnabled = enable;
}
