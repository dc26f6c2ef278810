// Stand-in for UnityEngine.Component and Behaviour: the object a component sits on, lookups through it,
// and the enabled flag with OnEnable/OnDisable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;
        internal bool awoken;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string tag) => owner.CompareTag(tag);

        internal void AttachTo(GameObject go, bool addToList = true)
        {
            owner = go;
            if (addToList) go.components.Add(this);
        }

        internal override void ResetForClone() { base.ResetForClone(); awoken = false; owner = null; }

        // Called when the component's object becomes active in the hierarchy (or the component is added to an active one).
        internal virtual void OnActivated() { awoken = true; }
        internal virtual void OnDeactivated() { }
        // OnDisable (if it was running) and OnDestroy (if it had woken), then leaves its object.
        internal virtual void DestroyCore(bool removeFromObject)
        {
            if (removeFromObject) owner?.components.Remove(this);
            Engine.Unregister(this);
        }
        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Unity refuses to destroy a Transform and logs an error; here destroying the
            // Transform destroys its whole object instead.
            if (this is Transform) { owner?.DestroyNow(); return; }
            DestroyCore(true);
            destroyed = true;
        }

        public Component GetComponent(Type type) => owner.GetComponent(type);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(string type) => owner.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public Component[] GetComponents(Type type) => owner.GetComponents(type);
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => owner.GetComponents(results);
        public Component GetComponentInChildren(Type t) => owner.GetComponentInChildren(t);
        public Component GetComponentInChildren(Type t, bool includeInactive) => owner.GetComponentInChildren(t, includeInactive);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => owner.GetComponentsInChildren(t, includeInactive);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => owner.GetComponentsInChildren(includeInactive, results);
        public void GetComponentsInChildren<T>(List<T> results) => owner.GetComponentsInChildren(results);
        public Component GetComponentInParent(Type t) => owner.GetComponentInParent(t);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => owner.GetComponentInParent<T>(includeInactive);
        public Component[] GetComponentsInParent(Type t, bool includeInactive = false) => owner.GetComponentsInParent(t, includeInactive);
        public T[] GetComponentsInParent<T>() => owner.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => owner.GetComponentsInParent<T>(includeInactive);
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) => owner.GetComponentsInParent(includeInactive, results);

        public void SendMessage(string methodName) => owner.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => owner.SendMessageUpwards(methodName, value, options);
        public void BroadcastMessage(string methodName) => owner.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => owner.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => owner.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => owner.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool running;   // OnEnable was called and OnDisable not yet

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (gameObject == null || !gameObject.activeInHierarchy) return;
                if (value) { if (!awoken) OnActivated(); else Enable(); }
                else if (running) Disable();
            }
        }
        public bool isActiveAndEnabled => enabledValue && running && gameObject != null && gameObject.activeInHierarchy;

        internal override void ResetForClone() { base.ResetForClone(); running = false; }
        internal override void OnActivated()
        {
            if (!awoken) { awoken = true; AwakeMessage(); }
            if (enabledValue && !destroyed && gameObject.activeInHierarchy && !running) Enable();
        }
        internal override void OnDeactivated() { if (running) Disable(); }
        internal override void DestroyCore(bool removeFromObject)
        {
            if (running) Disable();
            if (awoken) DestroyMessage();
            base.DestroyCore(removeFromObject);
        }
        void Enable() { running = true; EnableMessage(); }
        void Disable() { running = false; DisableMessage(); }

        // The messages a subclass receives; MonoBehaviour finds the game's own methods by reflection.
        internal virtual void AwakeMessage() { }
        internal virtual void EnableMessage() { }
        internal virtual void DisableMessage() { }
        internal virtual void DestroyMessage() { }
    }
}
