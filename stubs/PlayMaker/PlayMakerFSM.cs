// Stand-in for PlayMaker's components: PlayMakerFSM runs its Fsm from Unity's Start/Update/FixedUpdate/LateUpdate,
// PlayMakerGlobals holds the global variables; plus the action attributes the game's actions carry.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour
{
    [SerializeField] Fsm fsm;
    bool everStarted;

    public PlayMakerFSM() { fsm = new Fsm { Owner = this }; }

    public Fsm Fsm => fsm;
    public string FsmName { get => fsm.Name; set => fsm.Name = value; }
    public FsmVariables FsmVariables => fsm.Variables;
    public FsmState[] FsmStates => fsm.States;
    public FsmEvent[] FsmEvents => fsm.Events;
    public string ActiveStateName => fsm.ActiveStateName;
    public void SendEvent(string eventName) => fsm.Event(eventName);
    public void SetState(string stateName) => fsm.SetState(stateName);

    public static List<PlayMakerFSM> FsmList => FindObjectsOfType<PlayMakerFSM>().ToList();
    public static PlayMakerFSM FindFsmOnGameObject(GameObject go, string fsmName)
        => go == null ? null : go.GetComponents<PlayMakerFSM>().FirstOrDefault(f => f.FsmName == fsmName);

    void Awake() { fsm.Owner = this; fsm.Reinitialize(); everStarted = false; }
    void Start() { everStarted = true; fsm.Start(); }
    // As PlayMaker's "reset on disable": a disabled FSM stops, and starts over from its start state when enabled again.
    void OnEnable() { if (everStarted) fsm.Start(); }
    void OnDisable() { everStarted |= fsm.Started; fsm.Stop(); }
    void Update() => fsm.Update();
    void FixedUpdate() => fsm.FixedUpdate();
    void LateUpdate() => fsm.LateUpdate();
}

public class PlayMakerGlobals : ScriptableObject
{
    static PlayMakerGlobals instance;
    public FsmVariables Variables = new FsmVariables();
    public static PlayMakerGlobals Instance => instance ??= CreateInstance<PlayMakerGlobals>();

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init() => Engine.ResetSystems += () => { instance = null; Fsm.ResetStatics(); };
}

// PlayMaker's [Tooltip] sits one level up here, so that a script importing both UnityEngine and HutongGames.PlayMaker
// still gets Unity's, while the actions declared inside HutongGames.PlayMaker.* get this one.
namespace HutongGames
{
    public sealed class TooltipAttribute : Attribute { public string Text { get; } public TooltipAttribute(string text) { Text = text; } }
}

// Some scripts import a namespace PlayMaker (an add-on's) and use nothing from it.
namespace PlayMaker { internal static class Namespace { } }

namespace HutongGames.PlayMaker
{
    public enum ActionCategory { Animation, Audio, Debug, Effects, GUI, Input, Lights, Logic, Math, Physics, Renderer, ActivateInactivate, Camera, GameObject, Transform, StateMachine, Vector3, Vector2, Color, Level, String, Convert, Array, Enum, ScriptControl }
    public enum UIHint { None, TextArea, Behaviour, Script, Method, Coroutine, Animation, Tag, Layer, Description, Variable, ScriptComponent, FsmEvent, FsmName, AnimatorFloat, AnimatorBool }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public string Category { get; }
        public ActionCategoryAttribute(string category) { Category = category; }
        public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
    }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RequiredFieldAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class UIHintAttribute : Attribute { public UIHint Hint { get; } public UIHintAttribute(UIHint hint) { Hint = hint; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class ObjectTypeAttribute : Attribute { public Type ObjectType { get; } public ObjectTypeAttribute(Type type) { ObjectType = type; } }
}
