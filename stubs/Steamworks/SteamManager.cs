// Stand-in for Steamworks.NET's SteamManager (global MonoBehaviour): starts the Steam API on Awake and raises its callbacks every frame.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;

    public static bool Initialized => s_instance != null && s_instance.m_bInitialized;

    void Awake()
    {
        if (s_instance != null) { Destroy(gameObject); return; }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        // Init is called directly here; Steamworks.NET's SteamManager first checks
        // RestartAppIfNecessary and its native DLL.
        m_bInitialized = SteamAPI.Init();
        if (!m_bInitialized) Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed: Steam is not running.");
    }

    void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;
        if (m_bInitialized) SteamAPI.Shutdown();
    }

    void Update()
    {
        if (m_bInitialized) SteamAPI.RunCallbacks();
    }

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void HookReset() => Engine.ResetSystems += () => s_instance = null;
}
