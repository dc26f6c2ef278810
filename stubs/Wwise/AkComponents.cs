// Stand-in for the Wwise Unity integration's components (AkEvent, AkGameObj) and AK.Wwise types: an AkEvent
// posts its event through AkSoundEngine (recorded there) on HandleEvent or on the Unity messages in its trigger
// list, and hands the callbacks it asked for to the functions it names with SendMessage, as Wwise does.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AkGameObj : MonoBehaviour { }

public class AkEvent : MonoBehaviour
{
    [Serializable]
    public class CallbackData
    {
        public AkCallbackType Flags;
        public string FunctionName;
        public GameObject GameObject;
        public void CallFunction(AkEventCallbackMsg msg)
        {
            if (((int)Flags & (int)msg.type) != 0 && GameObject != null) GameObject.SendMessage(FunctionName, msg, SendMessageOptions.DontRequireReceiver);
        }
    }

    public string eventName = "";
    // The messages ("Awake", "Start", "OnEnable", "OnDisable", "OnDestroy") that post the event, as the asset's trigger list would.
    public List<string> triggerList = new List<string>();
    public bool useCallbacks;
    public List<CallbackData> Callbacks = new List<CallbackData>();
    public GameObject soundEmitterObject;
    public uint playingId;

    public uint eventID => AkSoundEngine.GetIDFromString(eventName);

    public void HandleEvent(GameObject in_gameObject)
    {
        soundEmitterObject = in_gameObject != null ? in_gameObject : gameObject;
        uint flags = 0;
        if (useCallbacks) foreach (var c in Callbacks) flags |= (uint)c.Flags;
        playingId = flags != 0
            ? AkSoundEngine.PostEvent(eventName, soundEmitterObject, flags, Callback, null)
            : AkSoundEngine.PostEvent(eventName, soundEmitterObject);
    }

    void Callback(object cookie, AkCallbackType type, AkCallbackInfo info)
    {
        var msg = new AkEventCallbackMsg { type = type, sender = gameObject, info = info };
        foreach (var c in Callbacks) c.CallFunction(msg);
    }

    public void Stop(int _transitionDuration) => Stop(_transitionDuration, AkCurveInterpolation.AkCurveInterpolation_Linear);
    public void Stop(int _transitionDuration, AkCurveInterpolation _curveInterpolation)
        => AkSoundEngine.StopEvent(eventID, soundEmitterObject != null ? soundEmitterObject : gameObject);

    void Trigger(string message) { if (triggerList.Contains(message)) HandleEvent(null); }
    void Awake() => Trigger("Awake");
    void Start() => Trigger("Start");
    void OnEnable() => Trigger("OnEnable");
    void OnDisable() => Trigger("OnDisable");
    void OnDestroy() => Trigger("OnDestroy");
}

namespace AK.Wwise
{
    [Serializable]
    public class State
    {
        public string name = "";
        public int ID, groupID;
    }
}
