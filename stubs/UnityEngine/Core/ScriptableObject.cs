// Stand-in for UnityEngine.ScriptableObject and Resources: assets made in code, and the assets that the host
// registers under a Resources path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> live = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className)
            => CreateInstance(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            live.Add(so);
            Messages.Invoke(so, "Awake");
            Messages.Invoke(so, "OnEnable");
            return so;
        }
        internal override void DestroyNow()
        {
            if (destroyed) return;
            Messages.Invoke(this, "OnDisable");
            Messages.Invoke(this, "OnDestroy");
            live.Remove(this);
            base.DestroyNow();
        }
        public void SetDirty() { }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadResource(path);
        public static T Load<T>(string path) where T : Object => Engine.LoadResource(path) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = Engine.LoadResource(path);
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        /// <summary>
        /// This gives at most the one asset at exactly this path; Unity's LoadAll loads every asset
        /// in the folder at the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => new[] { Load<T>(path) }.Where(o => o != null).ToArray();
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => FindObjectsOfTypeAll(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfTypeAll(Type type)
            => Engine.SceneObjects(true).Concat(Engine.AllResources()).Where(type.IsInstanceOfType).Distinct().ToArray();
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
        public static void UnloadAsset(Object assetToUnload) { }
    }
}
