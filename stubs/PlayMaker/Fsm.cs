// Stand-in for PlayMaker's FSM core: states holding actions and transitions, events moving the FSM along them,
// FINISHED when all of a state's actions finish, driven each frame by the PlayMakerFSM component.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public class Fsm
    {
        public static FsmEventData EventData = new FsmEventData();

        public string Name = "FSM";
        public MonoBehaviour Owner;
        public Fsm Host;
        public List<Fsm> SubFsmList = new List<Fsm>();
        public FsmState[] States = new FsmState[0];
        public FsmTransition[] GlobalTransitions = new FsmTransition[0];
        public FsmVariables Variables = new FsmVariables();
        public string StartState;
        public FsmEventTarget EventTarget;
        public Collision CollisionInfo;
        public Collider TriggerCollider;
        public FsmTransition LastTransition;
        public FsmState PreviousActiveState;
        public bool Started, Finished;
        FsmState activeState, switchTo;
        FsmLog log;

        public FsmState ActiveState => activeState;
        public string ActiveStateName => activeState?.Name ?? "";
        public bool Active => Started && !Finished;
        public bool IsSwitchingState => switchTo != null;
        public PlayMakerFSM FsmComponent => Owner as PlayMakerFSM;
        public GameObject GameObject => Owner != null ? Owner.gameObject : null;
        public string OwnerName => Owner != null ? Owner.name : "";
        public FsmLog MyLog => log ??= new FsmLog();
        /// <summary>
        /// Events are gathered here from the global and state transitions, so HasEvent and GetEvent
        /// miss an event that no transition uses; PlayMaker's Fsm keeps its own stored list of the
        /// events declared for the FSM.
        /// </summary>
        public FsmEvent[] Events => GlobalTransitions.Concat(States.SelectMany(s => s.Transitions))
            .Select(t => t.FsmEvent).Where(e => e != null).GroupBy(e => e.Name).Select(g => g.First()).ToArray();

        // Building: a test or the host gives the FSM its states, transitions and variables.
        public FsmState AddState(string name)
        {
            var state = new FsmState { Name = name, Fsm = this };
            States = States.Append(state).ToArray();
            if (string.IsNullOrEmpty(StartState)) StartState = name;
            return state;
        }
        public FsmTransition AddGlobalTransition(string eventName, string toState)
        {
            var t = new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(eventName), ToState = toState };
            GlobalTransitions = GlobalTransitions.Append(t).ToArray();
            return t;
        }

        public FsmState GetState(string name) => States.FirstOrDefault(s => s.Name == name);
        public bool HasEvent(string name) => Events.Any(e => e.Name == name);
        public FsmEvent GetEvent(string name) => Events.FirstOrDefault(e => e.Name == name);
        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
            => ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject.Value;

        public FsmFloat GetFsmFloat(string name) => Variables.GetFsmFloat(name);
        public FsmInt GetFsmInt(string name) => Variables.GetFsmInt(name);
        public FsmBool GetFsmBool(string name) => Variables.GetFsmBool(name);
        public FsmString GetFsmString(string name) => Variables.GetFsmString(name);
        public FsmVector3 GetFsmVector3(string name) => Variables.GetFsmVector3(name);
        public FsmGameObject GetFsmGameObject(string name) => Variables.GetFsmGameObject(name);
        public FsmObject GetFsmObject(string name) => Variables.GetFsmObject(name);
        public FsmArray GetFsmArray(string name) => Variables.GetFsmArray(name);

        // Running.
        public void Start()
        {
            if (Started) return;
            Started = true;
            Finished = false;
            switchTo = GetState(StartState) ?? States.FirstOrDefault();
            UpdateStateChanges();
        }

        /// Clears the running state (a copy made by Instantiate starts afresh) and gives this FSM its own copies
        /// of actions that still belong to the FSM it was copied from.
        internal void Reinitialize()
        {
            Started = Finished = false;
            activeState = switchTo = null;
            foreach (var s in States)
                for (int i = 0; i < s.Actions.Length; i++)
                {
                    var a = s.Actions[i];
                    if (a.Fsm != null && a.Fsm != this)
                    {
                        var from = a.Fsm.Variables.Variables;
                        s.Actions[i] = a = CopyTool.Copy(a, v => v is NamedVariable nv && from.IndexOf(nv) is int k && k >= 0 ? Variables.Variables[k] : v);
                    }
                    a.Init(s);
                }
        }

        public void Stop()
        {
            if (activeState != null) ExitState(activeState);
            activeState = null;
            switchTo = null;
            Started = false;
        }

        public void SetState(string stateName)
        {
            var state = GetState(stateName);
            if (state == null) return;
            Started = true;
            Finished = false;
            switchTo = state;
            UpdateStateChanges();
        }

        public void Update() => Run(a => a.OnUpdate());
        public void FixedUpdate() => Run(a => a.OnFixedUpdate());
        public void LateUpdate() => Run(a => a.OnLateUpdate());

        void Run(System.Action<FsmStateAction> call)
        {
            if (!Active) return;
            UpdateStateChanges();
            if (activeState != null) Execute(activeState, call);
            UpdateStateChanges();
        }

        /// Applies a pending state change: the old state's actions exit, the new state's actions enter.
        public void UpdateStateChanges()
        {
            // After 1000 switches in one call, this stub leaves the pending switch for a later
            // call and gives no message; PlayMaker instead stops with an error when an FSM goes
            // past its loop limit.
            for (int guard = 0; switchTo != null && guard < 1000; guard++)
            {
                var to = switchTo;
                switchTo = null;
                if (activeState != null) ExitState(activeState);
                PreviousActiveState = activeState;
                activeState = to;
                to.Finished = false;
                foreach (var a in to.Actions) { a.Init(to); a.Finished = false; a.Entered = false; }
                Execute(to, a => { a.Entered = true; a.OnEnter(); });
            }
        }

        void ExitState(FsmState state)
        {
            FsmExecutionStack.PushFsm(this);
            try { foreach (var a in state.Actions) if (a.Entered) { state.ActiveAction = a; a.Entered = false; a.OnExit(); } }
            finally { FsmExecutionStack.PopFsm(); }
        }

        void Execute(FsmState state, System.Action<FsmStateAction> call)
        {
            FsmExecutionStack.PushFsm(this);
            try
            {
                foreach (var a in state.Actions)
                {
                    if (!a.Enabled || a.Finished) continue;
                    state.ActiveAction = a;
                    call(a);
                    if (IsSwitchingState || activeState != state || !Active) return;
                }
                if (!state.Finished && state.Actions.All(a => !a.Enabled || a.Finished))
                {
                    state.Finished = true;
                    if (!ProcessEvent(FsmEvent.Finished) && state.Transitions.Length == 0) Finished = true;
                }
            }
            finally { FsmExecutionStack.PopFsm(); }
        }

        // Events.
        public bool ProcessEvent(FsmEvent fsmEvent, FsmEventData eventData = null)
        {
            // An event to an enabled FSM that has not started yet starts it first, as PlayMaker does.
            if (Finished || FsmEvent.IsNullOrEmpty(fsmEvent) || (Owner != null && !Owner.isActiveAndEnabled)) return false;
            if (!Started) Start();
            var t = GlobalTransitions.FirstOrDefault(x => x.EventName == fsmEvent.Name)
                ?? activeState?.Transitions.FirstOrDefault(x => x.EventName == fsmEvent.Name);
            var to = t != null ? GetState(t.ToState) : null;
            if (to == null) return false;
            LastTransition = t;
            switchTo = to;
            if (!FsmExecutionStack.IsExecuting(this)) UpdateStateChanges();
            return true;
        }

        public void Event(string eventName) { if (!string.IsNullOrEmpty(eventName)) Event(FsmEvent.GetFsmEvent(eventName)); }
        public void Event(FsmEvent fsmEvent)
        {
            if (FsmEvent.IsNullOrEmpty(fsmEvent)) return;
            ProcessEvent(fsmEvent);
            if (FsmExecutionStack.ExecutingFsm != this) UpdateStateChanges();
        }

        public void BroadcastEvent(string eventName, bool excludeSelf = false) => BroadcastEvent(FsmEvent.GetFsmEvent(eventName), excludeSelf);
        public void BroadcastEvent(FsmEvent fsmEvent, bool excludeSelf = false)
        {
            foreach (var fsm in PlayMakerFSM.FsmList)
                if (!excludeSelf || fsm.Fsm != this) fsm.Fsm.ProcessEvent(fsmEvent);
        }

        public void BroadcastEventToGameObject(GameObject go, FsmEvent fsmEvent, FsmEventData eventData, bool sendToChildren, bool excludeSelf)
        {
            if (go == null) return;
            var targets = sendToChildren ? go.GetComponentsInChildren<PlayMakerFSM>() : go.GetComponents<PlayMakerFSM>();
            foreach (var fsm in targets)
                if (!excludeSelf || fsm.Fsm != this) fsm.Fsm.ProcessEvent(fsmEvent, eventData);
        }

        public static void SetEventDataSentByInfo()
        {
            EventData.SentByFsm = FsmExecutionStack.ExecutingFsm;
            EventData.SentByState = FsmExecutionStack.ExecutingState;
            EventData.SentByAction = FsmExecutionStack.ExecutingAction;
        }

        internal static void ResetStatics()
        {
            EventData = new FsmEventData();
            FsmEvent.EventList.Clear();
            FsmExecutionStack.Clear();
            FsmLog.LoggingEnabled = false;
        }
    }

    /// Copies an object field by field, passing each field's value (and each array element) through a map.
    internal static class CopyTool
    {
        const System.Reflection.BindingFlags Fields = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
        internal static T Copy<T>(T original, Func<object, object> map)
        {
            var copy = (T)typeof(object).GetMethod("MemberwiseClone", Fields).Invoke(original, null);
            for (var t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var v = f.GetValue(copy);
                    if (v is Array arr && !(v is byte[]))
                    {
                        var a = (Array)arr.Clone();
                        for (int i = 0; i < a.Length; i++) a.SetValue(map(a.GetValue(i)), i);
                        f.SetValue(copy, a);
                    }
                    else if (v != null && !f.IsInitOnly) f.SetValue(copy, map(v));
                }
            return copy;
        }
    }

    [Serializable]
    public class FsmState
    {
        public string Name;
        public Fsm Fsm;
        public FsmStateAction[] Actions = new FsmStateAction[0];
        public FsmTransition[] Transitions = new FsmTransition[0];
        public bool Finished;
        public FsmStateAction ActiveAction { get; internal set; }

        public FsmTransition AddTransition(string eventName, string toState)
        {
            var t = new FsmTransition { FsmEvent = FsmEvent.GetFsmEvent(eventName), ToState = toState };
            Transitions = Transitions.Append(t).ToArray();
            return t;
        }
        public T AddAction<T>(T action) where T : FsmStateAction
        {
            Actions = Actions.Append(action).ToArray();
            action.Init(this);
            return action;
        }
        /// As the editor adds an action: a new one with its Reset defaults.
        public T AddAction<T>() where T : FsmStateAction, new()
        {
            var action = new T();
            action.Reset();
            return AddAction(action);
        }
    }

    [Serializable]
    public class FsmTransition
    {
        public FsmEvent FsmEvent;
        public string ToState;
        public string EventName => FsmEvent?.Name ?? "";
    }

    public abstract class FsmStateAction
    {
        public string Name;
        public bool Enabled = true;
        public Fsm Fsm { get; internal set; }
        public FsmState State { get; internal set; }
        public GameObject Owner => Fsm?.GameObject;
        public bool Finished { get; internal set; }
        public bool Entered { get; internal set; }
        public bool Active => Entered && !Finished;

        public void Init(FsmState state) { State = state; Fsm = state.Fsm; }
        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnExit() { }
        public virtual string ErrorCheck() => string.Empty;
        public void Finish() => Finished = true;
    }

    [Serializable]
    public class FsmEvent
    {
        public static readonly List<FsmEvent> EventList = new List<FsmEvent>();
        public string Name;
        public bool IsGlobal;

        public FsmEvent(string name)
        {
            Name = name;
            if (!EventList.Any(e => e.Name == name)) EventList.Add(this);
        }
        public static FsmEvent GetFsmEvent(string name) => EventList.FirstOrDefault(e => e.Name == name) ?? new FsmEvent(name);
        public static FsmEvent Finished => GetFsmEvent("FINISHED");
        public static bool IsNullOrEmpty(FsmEvent fsmEvent) => fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name);
        public override string ToString() => Name;
    }

    public class FsmEventData
    {
        public Fsm SentByFsm;
        public FsmState SentByState;
        public FsmStateAction SentByAction;
        public bool BoolData;
        public int IntData;
        public float FloatData;
        public Vector2 Vector2Data;
        public Vector3 Vector3Data;
        public string StringData;
        public Quaternion QuaternionData;
        public Rect RectData;
        public Color ColorData;
        public UnityEngine.Object ObjectData;
        public GameObject GameObjectData;
        public Material MaterialData;
    }

    [Serializable]
    public class FsmEventTarget
    {
        public enum EventTarget { Self, GameObject, GameObjectFSM, FSMComponent, BroadcastAll, HostFSM, SubFSMs }
        public EventTarget target;
        public FsmBool excludeSelf = false;
        public FsmOwnerDefault gameObject = new FsmOwnerDefault();
        public FsmString fsmName = "";
        public FsmBool sendToChildren = false;
        public PlayMakerFSM fsmComponent;
        public static FsmEventTarget Self => new FsmEventTarget();
    }

    public static class FsmExecutionStack
    {
        static readonly List<Fsm> stack = new List<Fsm>();
        public static Fsm ExecutingFsm => stack.Count > 0 ? stack[stack.Count - 1] : null;
        public static FsmState ExecutingState => ExecutingFsm?.ActiveState;
        public static FsmStateAction ExecutingAction => ExecutingState?.ActiveAction;
        public static int StackCount => stack.Count;
        public static void PushFsm(Fsm fsm) => stack.Add(fsm);
        public static void PopFsm() { if (stack.Count > 0) stack.RemoveAt(stack.Count - 1); }
        internal static bool IsExecuting(Fsm fsm) => stack.Contains(fsm);
        internal static void Clear() => stack.Clear();
    }

    /// The FSM's log: the events it sent while logging is on.
    public class FsmLog
    {
        public static bool LoggingEnabled;
        /// <summary>
        /// Entries are plain strings in this stub, and only sent events are written to them;
        /// PlayMaker's FsmLog stores FsmLogEntry objects and also records state entries, exits and
        /// transitions.
        /// </summary>
        public readonly List<string> Entries = new List<string>();
        public void LogSendEvent(FsmState state, FsmEvent fsmEvent, FsmEventTarget eventTarget)
            => Entries.Add($"{state?.Name}: {fsmEvent?.Name} -> {eventTarget?.target}");
    }
}
