// Stand-in for UnityEngine.Events.UnityEvent: persistent (saved) listeners, then runtime ones, invoked for real.
// The host or a test adds persistent listeners through AddPersistentListener, as the inspector would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }
    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public PersistentListenerMode mode;
        public object argument;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not copied by Instantiate: the holder remembers its owner, and a clone makes its own.
        sealed class Calls { public UnityEventBase owner; public readonly List<Delegate> list = new List<Delegate>(); }
        Calls calls;
        internal List<PersistentCall> persistent = new List<PersistentCall>();

        internal List<Delegate> Runtime
        {
            get { if (calls == null || calls.owner != this) calls = new Calls { owner = this }; return calls.list; }
        }
        internal void AddCall(Delegate d) { if (d != null) Runtime.Add(d); }
        /// <summary>
        /// Removes only the last equal delegate, unlike Unity, which removes every runtime listener
        /// with the same target and method.
        /// </summary>
        internal void RemoveCall(Delegate d) { int i = Runtime.FindLastIndex(x => x.Equals(d)); if (i >= 0) Runtime.RemoveAt(i); }

        public int GetPersistentEventCount() => persistent.Count;
        public Object GetPersistentTarget(int index) => index >= 0 && index < persistent.Count ? persistent[index].target : null;
        public string GetPersistentMethodName(int index) => index >= 0 && index < persistent.Count ? persistent[index].methodName : null;
        public void SetPersistentListenerState(int index, UnityEventCallState state) { if (index >= 0 && index < persistent.Count) persistent[index].callState = state; }
        public void RemoveAllListeners() => Runtime.Clear();
        public void AddPersistentListener(Object target, string methodName, PersistentListenerMode mode = PersistentListenerMode.EventDefined, object argument = null)
            => persistent.Add(new PersistentCall { target = target, methodName = methodName, mode = mode, argument = argument });
        public void RemovePersistentListener(int index) => persistent.RemoveAt(index);
        protected abstract Type[] ArgumentTypes { get; }
        public override string ToString() => base.ToString() + " " + GetType().FullName;

        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes)
        {
            for (var t = obj?.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                var m = t.GetMethod(functionName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, argumentTypes, null);
                if (m != null && m.GetParameters().Select(p => p.ParameterType.IsPrimitive).SequenceEqual(argumentTypes.Select(a => a.IsPrimitive))) return m;
            }
            return null;
        }

        protected void InvokeAll(object[] args)
        {
            foreach (var p in persistent.ToList())
            {
                if (p.callState == UnityEventCallState.Off || p.target == null || string.IsNullOrEmpty(p.methodName)) continue;
                Type[] types; object[] values;
                switch (p.mode)
                {
                    case PersistentListenerMode.Void: types = Type.EmptyTypes; values = null; break;
                    case PersistentListenerMode.EventDefined: types = ArgumentTypes; values = args; break;
                    default:
                        var at = p.mode switch { PersistentListenerMode.Int => typeof(int), PersistentListenerMode.Float => typeof(float), PersistentListenerMode.String => typeof(string), PersistentListenerMode.Bool => typeof(bool), _ => p.argument?.GetType() ?? typeof(Object) };
                        types = new[] { at }; values = new[] { p.argument }; break;
                }
                var m = GetValidMethodInfo(p.target, p.methodName, types);
                if (m == null && p.mode == PersistentListenerMode.Object)
                    m = p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(x => x.Name == p.methodName && x.GetParameters().Length == 1 && (p.argument == null || x.GetParameters()[0].ParameterType.IsInstanceOfType(p.argument)));
                if (m == null) { Debug.LogWarning($"UnityEvent: no method {p.methodName} on {p.target}"); continue; }
                Unwrap(() => m.Invoke(p.target, values));
            }
            foreach (var d in Runtime.ToList()) Unwrap(() => d.DynamicInvoke(args));
        }
        static void Unwrap(Func<object> call)
        {
            try { call(); }
            catch (TargetInvocationException e) when (e.InnerException != null) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        protected override Type[] ArgumentTypes => Type.EmptyTypes;
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeAll(null);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        protected override Type[] ArgumentTypes => new[] { typeof(T0) };
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        protected override Type[] ArgumentTypes => new[] { typeof(T0), typeof(T1) };
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        protected override Type[] ArgumentTypes => new[] { typeof(T0), typeof(T1), typeof(T2) };
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(new object[] { arg0, arg1, arg2 });
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        protected override Type[] ArgumentTypes => new[] { typeof(T0), typeof(T1), typeof(T2), typeof(T3) };
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => InvokeAll(new object[] { arg0, arg1, arg2, arg3 });
    }
}
