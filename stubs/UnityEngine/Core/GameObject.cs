// Stand-in for UnityEngine.GameObject: components, activation with Unity's messages, tags, layers, Find,
// the scene an object belongs to, and SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;
        internal SceneData sceneData;
        internal bool isAsset;
        Transform transformValue;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.buildingAssets > 0;
            transformValue = new Transform();
            transformValue.AttachTo(this);
            if (!isAsset) SceneManager.AddRoot(this, SceneManager.ActiveSceneData);
            if (!isAsset && Engine.deferActivation > 0) Engine.deferred.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        internal static GameObject CreateBare(string name, bool active)
        {
            Engine.buildingAssets++;
            try { var go = new GameObject(name); go.activeSelfValue = active; go.isAsset = false; return go; }
            finally { Engine.buildingAssets--; }
        }

        internal IEnumerable<Component> RawComponents => components.ToList();

        internal void FinishInstantiate()
        {
            if (transform.parent == null) SceneManager.AddRoot(this, SceneManager.ActiveSceneData);
            else isAsset = transform.parent.gameObject.isAsset;
            foreach (var go in Subtree()) go.isAsset = isAsset;
            if (!isAsset)
                foreach (var go in Subtree())
                    foreach (var c in go.components) Engine.Register(c);
            // A clone made while a scene is built wakes with the scene's other objects.
            if (!isAsset && Engine.deferActivation > 0) Engine.deferred.Add(this);
            else if (activeInHierarchy) Activate(this);
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform)
                foreach (var go in child.gameObject.Subtree()) yield return go;
        }

        public Transform transform => transformValue;
        internal void ReplaceTransform(Transform t)
        {
            var old = transformValue;
            t.CopyLocal(old);
            t.TakeHierarchyFrom(old);
            components[components.IndexOf(old)] = t;
            transformValue = t;
            old.destroyed = true;
        }

        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity reports an error when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any integer is stored here, whereas Unity accepts only layers 0 to 31 and reports an
        /// error for any other value.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        /// <summary>
        /// A tag that is not defined simply gives false in this stub, unlike Unity, which reports
        /// an error for it.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;
        public Scene scene => new Scene(transform.root.gameObject.sceneData);
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy
        {
            get
            {
                if (isAsset || destroyed) return false;
                for (var t = transform; t != null; t = t.parent) if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            if (!value && was) Deactivate(this);
            activeSelfValue = value;
            if (value && activeInHierarchy && Engine.deferActivation == 0) Activate(this);
        }

        // Awake and OnEnable, object by object and component by component, as Unity does on activation.
        internal static void Activate(GameObject go)
        {
            if (!go.activeSelfValue || go.destroyed) return;
            foreach (var c in go.components.ToList())
            {
                if (c.destroyed || !go.activeInHierarchy) continue;
                c.OnActivated();
            }
            foreach (Transform child in go.transform.Children())
                if (go.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (!go.activeSelfValue) return;
            foreach (var c in go.components.ToList()) c.OnDeactivated();
            foreach (Transform child in go.transform.Children()) Deactivate(child.gameObject);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) Deactivate(this);
            foreach (var go in Subtree().Reverse().ToList())
                foreach (var c in go.components.ToList()) c.DestroyCore(false);
            foreach (var go in Subtree().ToList())
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            if (transform.parent != null) transform.DetachRaw();
            else SceneManager.RemoveRoot(this);
        }

        /// <summary>
        /// DisallowMultipleComponent is not checked here, so a second such component is added,
        /// unlike Unity, which refuses it and returns null.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(componentType, true);
            if (c is Transform t2) { t2.AttachTo(this, false); ReplaceTransform(t2); return t2; }
            c.AttachTo(this);
            if (!isAsset) Engine.Register(c);
            if (activeInHierarchy && Engine.deferActivation == 0) c.OnActivated();
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && MatchesName(c.GetType(), type));
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        // Asked on an inactive object, Unity still answers from that object and its active children: the game's menus
        // fetch a new interface's CreateButtons this way before activating the interface.
        public Component GetComponentInChildren(Type type, bool includeInactive)
            => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list, true);
            return list.ToArray();
        }
        // The object searched from counts whatever its state; below it, switched-off objects are passed over.
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list, bool start = false)
        {
            if (!includeInactive && !start && !go.activeSelf) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform) Collect(child.gameObject, type, includeInactive, list);
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        public Component GetComponentInParent(Type type) => GetComponentsInParent(type, false).FirstOrDefault();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentsInParent(typeof(T), includeInactive).FirstOrDefault();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy || t.gameObject.isAsset) list.AddRange(t.gameObject.GetComponents(type));
            return list.ToArray();
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInParent<T>(includeInactive)); }

        static bool MatchesName(Type t, string name)
        {
            for (; t != null; t = t.BaseType) if (t.Name == name || t.FullName == name) return true;
            return false;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed) received |= Messages.Invoke(mb, methodName, value, true);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        /// <summary>
        /// Each level is sent with DontRequireReceiver, so the options argument is ignored and no
        /// error is ever logged, whereas Unity logs an error under RequireReceiver when no object
        /// along the way has the method.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (var t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        /// <summary>
        /// The options argument is ignored because each object in the subtree is sent with
        /// DontRequireReceiver, so no error is ever logged, whereas Unity logs one under
        /// RequireReceiver when nothing receives the message.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (var go in Subtree().ToList()) go.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            var path = name.TrimStart('/');
            if (path.Contains('/'))
            {
                var first = path.Substring(0, path.IndexOf('/'));
                foreach (var root in SceneManager.AllRoots())
                    if (root.name == first && root.activeInHierarchy)
                    {
                        var t = root.transform.Find(path.Substring(first.Length + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return SceneManager.AllRoots().SelectMany(r => r.Subtree()).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
            => SceneManager.AllRoots().SelectMany(r => r.Subtree()).Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum Space { World, Self }
}
