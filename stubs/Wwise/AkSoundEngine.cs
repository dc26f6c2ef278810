// Stand-in for the Wwise sound engine (AkSoundEngine, audio plug-in): nothing is heard. Posted events, states
// and RTPC values are recorded; ids come from names as Wwise computes them (FNV-1 32-bit of the lower-cased
// name); a posted event ends, raising its AK_EndOfEvent callback, when the game stops it or the host or a test
// calls EndEvent, and RaiseCallback raises any other callback (markers, music sync, ...) of a playing event.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public enum AkCallbackType
{
    AK_EndOfEvent = 1, AK_EndOfDynamicSequenceItem = 2, AK_Marker = 4, AK_Duration = 8, AK_MusicPlaylistSelect = 64,
    AK_MusicPlayStarted = 128, AK_MusicSyncBeat = 256, AK_MusicSyncBar = 512, AK_MusicSyncEntry = 1024,
    AK_MusicSyncExit = 2048, AK_MusicSyncGrid = 4096, AK_MusicSyncUserCue = 8192, AK_MusicSyncPoint = 16384,
    AK_MusicSyncAll = 32512
}

public enum AkCurveInterpolation
{
    AkCurveInterpolation_Log3, AkCurveInterpolation_Sine, AkCurveInterpolation_Log1, AkCurveInterpolation_InvSCurve,
    AkCurveInterpolation_Linear, AkCurveInterpolation_SCurve, AkCurveInterpolation_Exp1, AkCurveInterpolation_SineRecip,
    AkCurveInterpolation_Exp3, AkCurveInterpolation_Constant
}

public class AkCallbackInfo { }
public class AkEventCallbackInfo : AkCallbackInfo { public uint playingID, eventID; }
public class AkMarkerCallbackInfo : AkEventCallbackInfo { public uint uIdentifier, uPosition; public string strLabel = ""; }
public class AkDurationCallbackInfo : AkEventCallbackInfo { public float fDuration, fEstimatedDuration; }
public class AkMusicSyncCallbackInfo : AkCallbackInfo { public uint playingID; public AkCallbackType musicSyncType; public string userCueName = ""; }

public class AkEventCallbackMsg
{
    public AkCallbackType type;
    public GameObject sender;
    public AkCallbackInfo info;
}

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);
}

/// One event the game posted, as the stand-in records it.
public sealed class AkPostedEvent
{
    public uint playingID, eventID, flags;
    public string eventName;
    public GameObject gameObject;
    public AkCallbackManager.EventCallback callback;
    public object cookie;
    public bool playing = true;
    public float postedAt;
}

public static class AkSoundEngine
{
    public const uint AK_INVALID_PLAYING_ID = 0;
    public static readonly List<AkPostedEvent> Posted = new List<AkPostedEvent>();
    public static readonly Dictionary<uint, uint> States = new Dictionary<uint, uint>();
    public static readonly Dictionary<uint, float> RTPCValues = new Dictionary<uint, float>();
    static uint nextPlayingId = 1;

#pragma warning disable CA2255
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init() => Engine.ResetSystems += () => { Posted.Clear(); States.Clear(); RTPCValues.Clear(); nextPlayingId = 1; };

    public static uint GetIDFromString(string in_pszString)
    {
        uint hash = 2166136261;
        foreach (byte b in Encoding.UTF8.GetBytes((in_pszString ?? "").ToLowerInvariant())) hash = (hash * 16777619) ^ b;
        return hash;
    }

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
        => PostEvent(in_pszEventName, in_gameObjectID, 0, null, null);
    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID) => Post(in_eventID, null, in_gameObjectID, 0, null, null);
    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
        => Post(GetIDFromString(in_pszEventName), in_pszEventName, in_gameObjectID, in_uFlags, in_pfnCallback, in_pCookie);
    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID, uint in_uFlags, AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
        => Post(in_eventID, null, in_gameObjectID, in_uFlags, in_pfnCallback, in_pCookie);

    static uint Post(uint id, string name, GameObject go, uint flags, AkCallbackManager.EventCallback cb, object cookie)
    {
        // Any event id or name is accepted and gets a fresh playing id counted up from 1, unlike
        // Wwise, which returns AK_INVALID_PLAYING_ID for an event it does not know.
        var p = new AkPostedEvent { playingID = nextPlayingId++, eventID = id, eventName = name, gameObject = go, flags = flags, callback = cb, cookie = cookie, postedAt = Time.time };
        Posted.Add(p);
        return p.playingID;
    }

    public static void StopPlayingID(uint in_playingID) => StopPlayingID(in_playingID, 0, AkCurveInterpolation.AkCurveInterpolation_Linear);
    /// <summary>
    /// The transition duration and fade curve are ignored, so the event ends at once, unlike Wwise,
    /// which fades it out over the given duration.
    /// </summary>
    public static void StopPlayingID(uint in_playingID, int in_uTransitionDuration, AkCurveInterpolation in_eFadeCurve) => EndEvent(in_playingID);
    internal static void StopEvent(uint eventId, GameObject go)
    {
        foreach (var p in Posted.Where(p => p.playing && p.eventID == eventId && p.gameObject == go).ToList()) EndEvent(p.playingID);
    }

    /// Stand-in call for the host and tests: the playing event ends, raising its AK_EndOfEvent callback.
    public static void EndEvent(uint playingID)
    {
        var p = Posted.FirstOrDefault(x => x.playingID == playingID && x.playing);
        if (p == null) return;
        p.playing = false;
        Raise(p, AkCallbackType.AK_EndOfEvent, new AkEventCallbackInfo());
    }
    /// Stand-in call: every playing instance of the named event ends.
    public static void EndEvent(string eventName)
    {
        uint id = GetIDFromString(eventName);
        foreach (var p in Posted.Where(p => p.playing && p.eventID == id).ToList()) EndEvent(p.playingID);
    }
    /// Stand-in call: raises a callback of a playing event (marker, duration, music sync ...), if it asked for it.
    public static void RaiseCallback(uint playingID, AkCallbackType type, AkCallbackInfo info = null)
    {
        var p = Posted.FirstOrDefault(x => x.playingID == playingID && x.playing);
        if (p != null) Raise(p, type, info ?? new AkEventCallbackInfo());
    }
    static void Raise(AkPostedEvent p, AkCallbackType type, AkCallbackInfo info)
    {
        if (p.callback == null || (p.flags & (uint)type) == 0) return;
        if (info is AkEventCallbackInfo e) { e.playingID = p.playingID; e.eventID = p.eventID; }
        if (info is AkMusicSyncCallbackInfo m) { m.playingID = p.playingID; m.musicSyncType = type; }
        p.callback(p.cookie, type, info);
    }

    public static void SetState(uint in_stateGroup, uint in_state) => States[in_stateGroup] = in_state;
    public static void SetState(string in_pszStateGroup, string in_pszState) => SetState(GetIDFromString(in_pszStateGroup), GetIDFromString(in_pszState));
    public static void SetRTPCValue(uint in_rtpcID, float in_value) => RTPCValues[in_rtpcID] = in_value;
    public static void SetRTPCValue(string in_pszRtpcName, float in_value) => SetRTPCValue(GetIDFromString(in_pszRtpcName), in_value);
}
