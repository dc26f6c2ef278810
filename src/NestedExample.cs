/*
 * Malee reorderable list demo with no behaviour. It is a top-level reorderable list of
 * ExampleChild elements, and each element holds a nested list of NestedChildCustomDrawer drawn in
 * single-line mode.
 */
using UnityEngine;
using Malee;

public class NestedExample : MonoBehaviour
{
    [System.Serializable]
    public class NestedChild
    {
        public float myValue;
    }

    [System.Serializable]
    public class NestedChildCustomDrawer
    {
        public bool myBool;
        public GameObject myGameObject;
    }
    
    [System.Serializable]
    public class ExampleChild
    {
        [Reorderable(singleLine = true)]
        public NestedChildList nested;
    }

    /// <summary>
    /// Each list is a concrete serializable subclass of ReorderableArray so that Unity can
    /// serialize it.
    /// </summary>
    [System.Serializable]
    public class ExampleChildList : ReorderableArray<ExampleChild> { }

    [System.Serializable]
    public class NestedChildList : ReorderableArray<NestedChildCustomDrawer> { }
    
    [Reorderable]
    public ExampleChildList list;
}
