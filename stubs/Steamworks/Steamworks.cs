// Stand-in for Steamworks.NET (store and platform service): a client that is not running. Only a test's own call
// (SteamAPI.StandInRunAsLocalUser) sets it running, as one local user whose stats and achievements live in memory;
// the pads Steam Input reports are the ones a test connects (SteamController.StandInConnect).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public enum EResult { k_EResultOK = 1, k_EResultFail = 2, k_EResultInvalidParam = 8 }
    public enum EOverlayToStoreFlag { k_EOverlayToStoreFlag_None, k_EOverlayToStoreFlag_AddToCart, k_EOverlayToStoreFlag_AddToCartAndShow }
    public enum EActivateGameOverlayToWebPageMode { k_EActivateGameOverlayToWebPageMode_Default, k_EActivateGameOverlayToWebPageMode_Modal }
    public enum ESteamInputType
    {
        k_ESteamInputType_Unknown, k_ESteamInputType_SteamController, k_ESteamInputType_XBox360Controller,
        k_ESteamInputType_XBoxOneController, k_ESteamInputType_GenericGamepad, k_ESteamInputType_PS4Controller,
        k_ESteamInputType_AppleMFiController, k_ESteamInputType_AndroidController, k_ESteamInputType_SwitchJoyConPair,
        k_ESteamInputType_SwitchJoyConSingle, k_ESteamInputType_SwitchProController,
    }

    public struct AppId_t
    {
        public uint m_AppId;
        public AppId_t(uint value) { m_AppId = value; }
        public static explicit operator uint(AppId_t id) => id.m_AppId;
        public override string ToString() => m_AppId.ToString();
    }

    public struct CGameID
    {
        public ulong m_GameID;
        public CGameID(ulong id) { m_GameID = id; }
        public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
        public static explicit operator ulong(CGameID id) => id.m_GameID;
        public override string ToString() => m_GameID.ToString();
    }

    public struct ControllerHandle_t
    {
        public ulong m_ControllerHandle;
        public ControllerHandle_t(ulong value) { m_ControllerHandle = value; }
    }

    public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public bool m_bGroupAchievement;
        public string m_rgchAchievementName;
        public uint m_nCurProgress, m_nMaxProgress;
    }

    public sealed class Callback<T> : IDisposable
    {
        public delegate void DispatchDelegate(T param);
        internal static readonly List<Callback<T>> registered = new List<Callback<T>>();
        readonly DispatchDelegate func;
        Callback(DispatchDelegate func) { this.func = func; }
        static Callback() => SteamAPI.Resets += registered.Clear;
        public static Callback<T> Create(DispatchDelegate func) { var c = new Callback<T>(func); registered.Add(c); return c; }
        public void Unregister() => registered.Remove(this);
        public void Dispose() => Unregister();
        // Queued now, raised by the next SteamAPI.RunCallbacks (SteamManager.Update calls it every frame).
        internal static void Post(T data) => SteamAPI.pending.Enqueue(() => { foreach (var c in registered.ToArray()) c.func(data); });
    }

    public static class SteamAPI
    {
        internal static bool running, initialized;
        internal static string persona;
        internal static uint appId;
        internal static readonly Queue<Action> pending = new Queue<Action>();
        internal static readonly Dictionary<string, double> stats = new Dictionary<string, double>();
        internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
        internal static readonly List<string> unstored = new List<string>();
        internal static event Action Resets = delegate { };

        // The only way to set the store running: a test's call, as one signed-in local user.
        public static void StandInRunAsLocalUser(string personaName, uint appId = 480)
        { running = true; persona = personaName; SteamAPI.appId = appId; }

        public static bool Init() => initialized = running;
        public static void Shutdown() => initialized = false;
        public static void RunCallbacks() { while (pending.Count > 0) pending.Dequeue()(); }

        internal static ulong GameId => appId;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init0() => Engine.ResetSystems += () =>
        {
            running = initialized = false; persona = null; appId = 0;
            pending.Clear(); stats.Clear(); achievements.Clear(); unstored.Clear(); SteamController.connected.Clear();
            Resets();
        };
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() => new AppId_t(SteamAPI.initialized ? SteamAPI.appId : 0);
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => SteamAPI.initialized ? SteamAPI.persona : "";
        /// <summary>
        /// Both overlay calls do nothing here, while Steam opens its overlay on the web page or on
        /// the app's store page.
        /// </summary>
        public static void ActivateGameOverlayToWebPage(string pchURL, EActivateGameOverlayToWebPageMode eMode = default) { }
        public static void ActivateGameOverlayToStore(AppId_t nAppID, EOverlayToStoreFlag eFlag) { }
    }

    public static class SteamUserStats
    {
        static bool On => SteamAPI.initialized;

        public static bool RequestCurrentStats()
        {
            if (!On) return false;
            // The reply is queued at once and its result is always OK, whereas Steam posts it when
            // its servers answer and can report a failure.
            Callback<UserStatsReceived_t>.Post(new UserStatsReceived_t { m_nGameID = SteamAPI.GameId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool SetStat(string pchName, int nData) => Set(pchName, nData);
        public static bool SetStat(string pchName, float fData) => Set(pchName, fData);
        /// <summary>
        /// Any name is accepted here, and int and float values share one store; Steam's SetStat
        /// returns false for a name the app does not define or for a value of the other type.
        /// </summary>
        static bool Set(string name, double value) { if (!On || name == null) return false; SteamAPI.stats[name] = value; return true; }

        public static bool GetStat(string pchName, out int pData) { bool ok = Get(pchName, out var v); pData = (int)v; return ok; }
        public static bool GetStat(string pchName, out float pData) { bool ok = Get(pchName, out var v); pData = (float)v; return ok; }
        /// <summary>
        /// A stat never set in this session gives false and 0 here, whereas Steam reads the stored
        /// or default value of any stat the app defines.
        /// </summary>
        static bool Get(string name, out double value) { value = 0; return On && name != null && SteamAPI.stats.TryGetValue(name, out value); }

        public static bool StoreStats()
        {
            if (!On) return false;
            ulong game = SteamAPI.GameId;
            Callback<UserStatsStored_t>.Post(new UserStatsStored_t { m_nGameID = game, m_eResult = EResult.k_EResultOK });
            foreach (var name in SteamAPI.unstored)
                Callback<UserAchievementStored_t>.Post(new UserAchievementStored_t { m_nGameID = game, m_rgchAchievementName = name });
            SteamAPI.unstored.Clear();
            return true;
        }

        // Any achievement name is known to this local store; it starts locked.
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!On || pchName == null) return false;
            SteamAPI.achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!On || pchName == null) return false;
            if (!SteamAPI.achievements.TryGetValue(pchName, out var done) || !done)
            { SteamAPI.achievements[pchName] = true; SteamAPI.unstored.Add(pchName); }
            return true;
        }

        // No display data is registered with this local store: the name is the API name, other attributes are empty.
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
            => On && pchKey == "name" ? pchName : "";

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!On) return false;
            SteamAPI.stats.Clear();
            if (bAchievementsToo) { SteamAPI.achievements.Clear(); SteamAPI.unstored.Clear(); }
            return true;
        }
    }

    // No Steam Input controller is connected to the local store.
    public static class SteamController
    {
        internal static readonly List<ESteamInputType> connected = new List<ESteamInputType>();
        // Set by a test: a pad that Steam Input reports while Steam runs (handles 1, 2, ... in order of connection).
        public static void StandInConnect(ESteamInputType type) => connected.Add(type);
        static bool Known(ControllerHandle_t h) => SteamAPI.initialized && h.m_ControllerHandle >= 1 && h.m_ControllerHandle <= (ulong)connected.Count;

        public static bool Init() => SteamAPI.initialized;
        public static int GetConnectedControllers(ControllerHandle_t[] handlesOut)
        {
            int n = SteamAPI.initialized ? Math.Min(connected.Count, handlesOut.Length) : 0;
            for (int i = 0; i < n; i++) handlesOut[i] = new ControllerHandle_t((ulong)i + 1);
            return n;
        }
        public static ESteamInputType GetInputTypeForHandle(ControllerHandle_t controllerHandle)
            => Known(controllerHandle) ? connected[(int)controllerHandle.m_ControllerHandle - 1] : ESteamInputType.k_ESteamInputType_Unknown;
        /// <summary>
        /// Here every known pad counts as an emulated gamepad whose index is its connection order,
        /// whereas Steam gives -1 for a pad that is not emulating a gamepad.
        /// </summary>
        public static int GetGamepadIndexForController(ControllerHandle_t ulControllerHandle)
            => Known(ulControllerHandle) ? (int)ulControllerHandle.m_ControllerHandle - 1 : -1;
    }
}
