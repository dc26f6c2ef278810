// Stand-in for Behavior Designer: trees whose tasks (tree data a test or the host supplies) run in order each
// frame while enabled, shared variables by name, and the task attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        public string Name;
        public bool IsShared;
        public abstract object GetValue();
        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        public T Value;
        public override object GetValue() => Value;
        public override void SetValue(object value) => Value = (T)value;
        public override string ToString() => Value?.ToString() ?? "(null)";
    }

    [Serializable] public class SharedBool : SharedVariable<bool> { public static implicit operator SharedBool(bool v) => new SharedBool { Value = v }; }
    [Serializable] public class SharedInt : SharedVariable<int> { public static implicit operator SharedInt(int v) => new SharedInt { Value = v }; }
    [Serializable] public class SharedFloat : SharedVariable<float> { public static implicit operator SharedFloat(float v) => new SharedFloat { Value = v }; }
    [Serializable] public class SharedString : SharedVariable<string> { public static implicit operator SharedString(string v) => new SharedString { Value = v }; }
    [Serializable] public class SharedVector2 : SharedVariable<Vector2> { public static implicit operator SharedVector2(Vector2 v) => new SharedVector2 { Value = v }; }
    [Serializable] public class SharedVector3 : SharedVariable<Vector3> { public static implicit operator SharedVector3(Vector3 v) => new SharedVector3 { Value = v }; }
    [Serializable] public class SharedQuaternion : SharedVariable<Quaternion> { public static implicit operator SharedQuaternion(Quaternion v) => new SharedQuaternion { Value = v }; }
    [Serializable] public class SharedRect : SharedVariable<Rect> { public static implicit operator SharedRect(Rect v) => new SharedRect { Value = v }; }
    [Serializable] public class SharedColor : SharedVariable<Color> { public static implicit operator SharedColor(Color v) => new SharedColor { Value = v }; }
    [Serializable] public class SharedMaterial : SharedVariable<Material> { public static implicit operator SharedMaterial(Material v) => new SharedMaterial { Value = v }; }
    [Serializable] public class SharedObject : SharedVariable<UnityEngine.Object> { public static implicit operator SharedObject(UnityEngine.Object v) => new SharedObject { Value = v }; }
    [Serializable] public class SharedGameObject : SharedVariable<GameObject> { public static implicit operator SharedGameObject(GameObject v) => new SharedGameObject { Value = v }; }
    [Serializable] public class SharedGameObjectList : SharedVariable<List<GameObject>> { public static implicit operator SharedGameObjectList(List<GameObject> v) => new SharedGameObjectList { Value = v }; }

    /// A behaviour tree component. Its tasks run as a sequence: each starts, updates every frame while Running,
    /// and ends; a Failure ends the tree with Failure, the last Success ends it with Success.
    public abstract class Behavior : MonoBehaviour
    {
        public bool startWhenEnabled = true, pauseWhenDisabled, restartWhenComplete;
        [SerializeField] string behaviorName = "Behavior";
        [SerializeField] int group;
        public List<Task> Tasks = new List<Task>();
        [SerializeField] List<SharedVariable> variables = new List<SharedVariable>();
        int current;
        bool awoken, paused, taskStarted;

        public string BehaviorName { get => behaviorName; set => behaviorName = value; }
        public int Group { get => group; set => group = value; }
        public TaskStatus ExecutionStatus { get; private set; } = TaskStatus.Inactive;

        public T AddTask<T>(T task) where T : Task { Tasks.Add(task); return task; }
        public SharedVariable GetVariable(string name) => variables.FirstOrDefault(v => v.Name == name);
        public List<SharedVariable> GetAllVariables() => variables;
        public void SetVariable(string name, SharedVariable item)
        {
            item.Name = name;
            item.IsShared = true;
            variables.RemoveAll(v => v.Name == name);
            variables.Add(item);
        }
        public void SetVariableValue(string name, object value) => GetVariable(name)?.SetValue(value);

        public void EnableBehavior()
        {
            if (paused) { paused = false; return; }
            if (ExecutionStatus == TaskStatus.Running) return;
            if (!awoken)
            {
                awoken = true;
                foreach (var t in Tasks) { t.Owner = this; t.OnAwake(); }
            }
            current = 0;
            taskStarted = false;
            ExecutionStatus = TaskStatus.Running;
        }
        public void DisableBehavior() => DisableBehavior(false);
        public void DisableBehavior(bool pause)
        {
            if (ExecutionStatus != TaskStatus.Running) return;
            if (pause) { paused = true; return; }
            if (taskStarted) Tasks[current].OnEnd();
            taskStarted = paused = false;
            ExecutionStatus = TaskStatus.Inactive;
        }

        // A copy made by Instantiate starts afresh, with its own copies of the tasks, bound to its own variables.
        void Awake()
        {
            awoken = paused = taskStarted = false;
            ExecutionStatus = TaskStatus.Inactive;
            for (int i = 0; i < Tasks.Count; i++)
            {
                if (Tasks[i].Owner != null && Tasks[i].Owner != this)
                {
                    var from = Tasks[i].Owner.variables;
                    Tasks[i] = HutongGames.PlayMaker.CopyTool.Copy(Tasks[i], v => v is SharedVariable sv && from.IndexOf(sv) is int k && k >= 0 ? variables[k] : v);
                }
                Tasks[i].Owner = this;
            }
        }
        void Start() { if (startWhenEnabled) EnableBehavior(); }
        void OnEnable() { if (paused || (awoken && startWhenEnabled)) EnableBehavior(); }
        void OnDisable() => DisableBehavior(pauseWhenDisabled);

        /// <summary>
        /// Only a flat sequence of tasks runs here. There are no composite or decorator tasks and
        /// no conditional aborts, all of which the real tree runner supports.
        /// </summary>
        void Update()
        {
            if (ExecutionStatus != TaskStatus.Running || paused) return;
            while (current < Tasks.Count)
            {
                var task = Tasks[current];
                if (!taskStarted) { taskStarted = true; task.OnStart(); }
                var status = task.OnUpdate();
                if (status == TaskStatus.Running || ExecutionStatus != TaskStatus.Running || paused) return;
                taskStarted = false;
                task.OnEnd();
                if (status == TaskStatus.Failure) { Complete(TaskStatus.Failure); return; }
                current++;
            }
            Complete(TaskStatus.Success);
        }

        void Complete(TaskStatus status)
        {
            ExecutionStatus = status;
            if (restartWhenComplete) EnableBehavior();
        }
    }

    public class BehaviorTree : Behavior { }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    public abstract class Task
    {
        public string FriendlyName = "";
        public Behavior Owner { get; internal set; }
        protected GameObject gameObject => Owner != null ? Owner.gameObject : null;
        protected Transform transform => Owner != null ? Owner.transform : null;
        protected T GetComponent<T>() => gameObject.GetComponent<T>();

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
        public virtual void OnEnd() { }
        public virtual void OnReset() { }
    }
    public abstract class Action : Task { }
    public abstract class Conditional : Task { }

    [AttributeUsage(AttributeTargets.Class)] public sealed class TaskCategoryAttribute : Attribute { public string Category { get; } public TaskCategoryAttribute(string category) { Category = category; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class TaskDescriptionAttribute : Attribute { public string Description { get; } public TaskDescriptionAttribute(string description) { Description = description; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class TaskIconAttribute : Attribute { public string IconPath { get; } public TaskIconAttribute(string iconPath) { IconPath = iconPath; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class HelpURLAttribute : Attribute { public string URL { get; } public HelpURLAttribute(string url) { URL = url; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RequiredFieldAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public string Tooltip { get; } public TooltipAttribute(string tooltip) { Tooltip = tooltip; } }
}

namespace BehaviorDesigner.Runtime.Tasks.PlayMaker
{
    /// Starts a PlayMaker FSM by sending it an event, and stays Running until that FSM has finished.
    public class StartFSM : Action
    {
        public SharedGameObject playMakerGameObject;
        public SharedString FsmName = "FSM";
        public SharedString eventName = "StartFSM";
        PlayMakerFSM fsm;

        public override void OnStart()
        {
            var go = playMakerGameObject?.Value != null ? playMakerGameObject.Value : gameObject;
            var all = go.GetComponents<PlayMakerFSM>();
            fsm = all.FirstOrDefault(f => f.FsmName == FsmName.Value) ?? all.FirstOrDefault();
            if (fsm != null) fsm.SendEvent(eventName.Value);
        }

        public override TaskStatus OnUpdate()
            => fsm == null ? TaskStatus.Failure : fsm.Fsm.Finished ? TaskStatus.Success : TaskStatus.Running;

        public override void OnReset()
        {
            playMakerGameObject = null;
            FsmName = "FSM";
            eventName = "StartFSM";
        }
    }
}
