// Stand-in for UnityEngine.Object: names, Unity's "destroyed equals null", Instantiate as a deep clone,
// Destroy at the frame's end, DontDestroyOnLoad and FindObjectOfType(s) over the loaded scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        int instanceId = nextId++;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null, null, true);
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
            => Cloner.Clone(original, parent, null, null, instantiateInWorldSpace);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Cloner.Clone(original, null, position, rotation, true);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
            => Cloner.Clone(original, parent, position, rotation, true);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored and assets are destroyed anyway, unlike Unity, which
        /// refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsNull(obj)) obj.DestroyNow();
        }
        public static void DestroyObject(Object obj) => Destroy(obj);
        internal virtual void DestroyNow() { destroyed = true; }
        internal virtual void ResetForClone() { instanceId = nextId++; destroyed = false; }

        /// <summary>
        /// A child object is handled by moving its whole root here, whereas Unity applies
        /// DontDestroyOnLoad only to root objects and their components and warns for any other
        /// object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object FindObjectOfType(Type type, bool includeInactive) => FindObjectsOfType(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
            => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
            => Engine.SceneObjects(includeInactive).Where(type.IsInstanceOfType).ToArray();
    }

    /// Instantiate: copies a GameObject with its children and components, pointing the copies' references that
    /// lead inside the original at their copies, as Unity does. Plain objects and ScriptableObjects are copied too.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // Plain objects and ScriptableObjects get only a member-wise copy, so their lists,
                // arrays and other reference fields stay shared with the original, whereas Unity
                // copies serialized fields by value.
                var copy = (Object)CopyShallow(original);
                copy.name = original.name + "(Clone)";
                copy.destroyed = false;
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var cloneGo = CloneTree(sourceGo, map);
            cloneGo.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && pair.Value is Component dst && !(src is Transform)) Remap(src, dst, map);
            var t = cloneGo.transform;
            var s = sourceGo.transform;
            if (position.HasValue)
            {
                if (parent != null) t.SetParent(parent, false);
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent != null)
            {
                if (worldStays) { t.SetParent(parent, false); t.position = s.position; t.rotation = s.rotation; }
                else t.SetParent(parent, false);
            }
            cloneGo.FinishInstantiate();
            return original is GameObject ? cloneGo : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = GameObject.CreateBare(src.name, src.activeSelf);
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            if (src.transform.GetType() != typeof(Transform))
            {
                var t = (Transform)CopyShallow(src.transform);
                t.AttachTo(go, false);
                go.ReplaceTransform(t);
            }
            go.transform.CopyLocal(src.transform);
            map[src.transform] = go.transform;
            foreach (var c in src.RawComponents)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, including private fields that are not
                // serialized, whereas Unity's Instantiate copies only serialized fields.
                var copy = (Component)CopyShallow(c);
                copy.AttachTo(go);
                map[c] = copy;
            }
            foreach (Transform child in src.transform)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        static object CopyShallow(object o)
        {
            var m = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var copy = m.Invoke(o, null);
            if (copy is Object uo) uo.ResetForClone();
            return copy;
        }

        static void Remap(object src, object dst, Dictionary<object, object> map)
        {
            for (var type = src.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
                foreach (var f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.FieldType.IsValueType) continue;
                    var v = f.GetValue(src);
                    var nv = MapValue(v, f.FieldType, map);
                    if (!ReferenceEquals(v, nv)) f.SetValue(dst, nv);
                }
        }

        static object MapValue(object v, Type declared, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : v;
            if (v is string || v is Delegate || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(arr.GetValue(i), arr.GetType().GetElementType(), map), i);
                return copy;
            }
            var type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (var item in (System.Collections.IList)v) list.Add(MapValue(item, type.GetGenericArguments()[0], map));
                return list;
            }
            if (type.IsSerializable && !type.IsValueType && type.Namespace?.StartsWith("System") != true)
            {
                if (map.TryGetValue(v, out var done)) return done;
                var copy = CopyShallow(v);
                map[v] = copy;
                Remap(v, copy, map);
                return copy;
            }
            return v;
        }

    }
}
