// Stand-in for Malee's Reorderable List (inspector list plug-in): ReorderableArray<T> is a serialized list (its
// items in the field "array", as the plug-in stores them) and [Reorderable] only marks fields for the inspector.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Malee
{
    [Serializable]
    public abstract class ReorderableArray<T> : IList<T>
    {
        [SerializeField] private List<T> array = new List<T>();

        public ReorderableArray() : this(0) { }
        public ReorderableArray(int length) { array = new List<T>(length); }

        public T this[int index] { get => array[index]; set => array[index] = value; }
        public int Length => array.Count;
        public int Count => array.Count;
        public bool IsReadOnly => false;

        public void Add(T item) => array.Add(item);
        public void Insert(int index, T item) => array.Insert(index, item);
        public bool Remove(T item) => array.Remove(item);
        public void RemoveAt(int index) => array.RemoveAt(index);
        public void Clear() => array.Clear();
        public bool Contains(T value) => array.Contains(value);
        public int IndexOf(T value) => array.IndexOf(value);
        public void CopyTo(T[] target, int index) => array.CopyTo(target, index);
        public T[] ToArray() => array.ToArray();
        public IEnumerator<T> GetEnumerator() => array.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => array.GetEnumerator();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : PropertyAttribute
    {
        public bool add = true, remove = true, draggable = true, singleLine;
    }
}
