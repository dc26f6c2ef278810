/*
 * Malee reorderable list demo: in play mode, each press of Space appends this GameObject to the
 * serialized list again.
 */
using UnityEngine;
using Malee;

public class GameObjectExample : MonoBehaviour
{
    [System.Serializable]
    public class GameObjectList : ReorderableArray<GameObject> { }

    [Reorderable]
    public GameObjectList list;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            list.Add(this.gameObject);
        }
    }
}
